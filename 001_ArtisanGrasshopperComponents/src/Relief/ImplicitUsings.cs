// The Relief files were written with the SDK's implicit usings: these are the ones they take names from.
global using System;
global using System.Collections.Generic;
global using System.IO;

/*
 * Keeps one process-wide, in-memory cache of profile assets and edits it in place. The first
 * lookup fills the cache from JSON files. It tries per-type folders under ApplicationData for the
 * plugin version first, then a shipped package folder, then a single flat file. Every lookup and
 * edit works on the static Assets array, and each edit sets IsModified; no method in this class
 * writes the JSON back. AssetsFolder is set by the load and is the root for copied and newly drawn
 * preview files, so preview paths depend on a load having run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using ShapesKernel.Models;
using ShapesKernel.Tools;

namespace ArtisanGrasshopper.Components.Assets;

public class AssetsLocalService
{
    public AssetsLocalService()
    {
        // Creating an instance only replaces Instance; the asset data lives in static fields and
        // is shared by every instance.
        Instance = this;
    }
    public static AssetsLocalService Instance { get; private set; }
    /// <summary>
    /// Empty until LoadAssetsFromJson runs; after that it is the folder the assets were read from.
    /// </summary>
    public static string AssetsFolder = string.Empty;
    /// <summary>
    /// Set to true by every edit method and never cleared in this class.
    /// </summary>
    public static bool IsModified = false;

    /// <summary>
    /// Null means not loaded yet, and methods that see null call LoadAssetsFromJson. Kill sets it
    /// to an empty array, which GetAssets does not reload.
    /// </summary>
    public static Asset[] Assets;

    /// <summary>Whether the folder holds assets: an Assets.json file or a subfolder per asset type.</summary>
    private static bool HasAssets(string folder) =>
        Directory.Exists(folder)
        && (File.Exists(Path.Combine(folder, "Assets.json"))
            || Enum.GetNames(typeof(TypeOfAssetBackend)).Any(type => Directory.Exists(Path.Combine(folder, type))));

    /// <summary>The Assets/ folder shipped with the installed package, searched upward from the
    /// plugin folder as contents/Assets/ or install/tortelor/contents/Assets/.</summary>
    private static string ShippedAssetsFolder()
    {
        // Starts at the folder of the plugin assembly and walks up at most 8 levels, checking two
        // layouts at each level. The loop also stops at the root, where GetParent returns null.
        var folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        for (var i = 0; i < 8 && folder != null; i++)
        {
            string[] candidates = {
                Path.Combine(folder, "contents", "Assets"),
                Path.Combine(folder, "install", "tortelor", "contents", "Assets")
            };
            foreach (var candidate in candidates)
                if (HasAssets(candidate)) return candidate;
            folder = Directory.GetParent(folder)?.FullName;
        }
        return null;
    }
    
    

    private static void LoadAssetsFromJson()
    {
        // The path has the form ApplicationData/Artisan/<plugin version>/Assets, so each plugin
        // version reads its own copy.
        var pluginVersion = new ArtisanGrasshopperInfo().PluginVersion;
        var path = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "Artisan",
            pluginVersion,
            "Assets"
        );
        AssetsFolder = path;

        // Fallback to the Assets/ folder shipped with the installed package when the
        // ApplicationData cache doesn't have this plugin version (e.g. a fresh install in Grasshopper).
        if (!HasAssets(AssetsFolder))
        {
            // If no shipped folder is found either, AssetsFolder keeps the ApplicationData path
            // even though it holds no assets.
            AssetsFolder = ShippedAssetsFolder() ?? AssetsFolder;
        }

        var assets = new List<Asset>();
        // Read every type folder named after a TypeOfAssetBackend value that exists on disk.
        foreach (var type in Enum.GetNames(typeof(TypeOfAssetBackend)))
        {
            var typeDir = Path.Combine(AssetsFolder, type);
            if (!Directory.Exists(typeDir))
            {
                continue;
            }
            // Each JSON file holds one Asset. A file that fails to read or parse, or that
            // deserializes to null, is skipped.
            foreach (var file in Directory.EnumerateFiles(typeDir, "*.json"))
            {
                try
                {
                    var asset = JsonConvert.DeserializeObject<Asset>(File.ReadAllText(file));
                    if (asset != null) assets.Add(asset);
                }
                catch (Exception)
                {
                    // skip broken entries rather than failing the whole load
                }
            }
        }

        // Type folders take precedence over the flat file, which is read only when no type folder
        // yielded an asset. Types compare case-sensitively and names case-insensitively, so "oval"
        // and "Oval" sort next to each other.
        if (assets.Count > 0)
        {
            // Deterministic order: by type, then by name.
            Assets = assets
                .OrderBy(a => a.Type, StringComparer.Ordinal)
                .ThenBy(a => a.Name, StringComparer.OrdinalIgnoreCase)
                .ToArray();
        }
        else
        {
            // No type folders with assets: fall back to the legacy flat file.
            var filePath = Path.Combine(AssetsFolder, "Assets.json");
            // If Assets.json is missing too, assets.json beside the plugin assembly is used. If
            // that file is also absent, ReadAllText throws and the exception reaches the caller.
            if (!File.Exists(filePath))
            {
                var folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                filePath = Path.Combine(folder, "assets.json");
            }
            var json = File.ReadAllText(filePath);
            // The flat file holds an array. If it deserializes to null, Assets stays null and the
            // next lookup loads again.
            Assets = JsonConvert.DeserializeObject<Asset[]>(json);
        }
    }

    /// <summary>
    /// Returns a copy made by DuplicateById with the given preview in place of the copied one and
    /// Standard cleared. Unlike NewAsset, it does not add the copy to Assets.
    /// </summary>
    public static Asset CreateNewAsset(Asset asset, string preview)
    {
        if (asset == null)
        {
            return null;
        }

        var duplicated = DuplicateById(asset);
        if (duplicated == null)
            return null;

        duplicated.Preview = preview;
        duplicated.Standard = false;
        return duplicated;
    }

    /// <summary>
    /// This is the only accessor that catches load errors. Any exception while loading yields null
    /// instead of propagating, and the cache stays null so a later call tries again.
    /// </summary>
    public static Asset[] GetAssets()
    {
        try
        {
            if (Assets == null)
            {
                LoadAssetsFromJson();
            }

            return Assets;
        }
        catch (Exception ex)
        {
            return null;
        }
    }

    /// <summary>
    /// Loads on first use but without the error handling of GetAssets, so a failed load throws
    /// here. Type is matched against the enum name: RING_PROFILE matches Type "RING_PROFILE".
    /// </summary>
    public static Asset[] GetAssetByType(TypeOfAssetBackend type)
    {
        if (Assets == null)
        {
            LoadAssetsFromJson();
        }

        return Assets.Where(u => 
            u.Type == type.ToString()
        ).ToArray();
    }
    
    /// <summary>
    /// Returns true with the first asset of that type whose Id equals id. Otherwise it returns
    /// false with selectedAsset null, which also covers the case where nothing could be loaded.
    /// </summary>
    public static bool GetAssetByTypeAndId(TypeOfAssetBackend type, int id, out Asset selectedAsset)
    {
        selectedAsset = null;

        if (Assets == null)
        {
            LoadAssetsFromJson();
        }

        if (Assets != null)
        {
            var assets = Assets.Where(u => u.Type == type.ToString()).ToArray();
            foreach (var a in assets)
            {
                if (a.Id == id)
                {
                    selectedAsset = a;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// SaveParameters, SavePreview, Rename and Semantic share one pattern and need a loaded cache,
    /// since a null Assets throws. Each changes the first asset with a matching Id in place, sets
    /// IsModified and returns it, or returns null when no Id matches.
    /// </summary>
    public static Asset SaveParameters(int id, Point2DShape[] parameters)
    {
        foreach (var asset in Assets)
        {
            if (asset.Id == id)
            {
                asset.Parameters = parameters;
                IsModified = true;
                return asset;
            }
        }
        return null;
    }
    
    public static Asset SavePreview(int id, string preview)
    {
        foreach (var asset in Assets)
        {
            if (asset.Id == id)
            {
                asset.Preview = preview;
                IsModified = true;
                return asset;
            }
        }
        return null;
    }

    public static void Kill()
    {
        // Leaves an empty, non-null cache, so GetAssets hands it back without reloading.
        Assets = new Asset[0];
    }

    /// <summary>
    /// Default asset of a type: prefers one flagged IsDefault, otherwise the first asset of
    /// that type.
    /// </summary>
    public static Asset GetDefaultAssetFor(TypeOfAssetBackend type)
    {
        // GetAssets loads only when Assets is null, so an emptied cache stays empty and the method
        // returns null.
        if (Assets == null || Assets.Length == 0)
            GetAssets();

        var typeString = type.ToString();
        return Assets?.FirstOrDefault(item => item.Type == typeString && item.IsDefault)
               ?? Assets?.FirstOrDefault(item => item.Type == typeString);
    }

    public static Asset Rename(Asset asset, string newName)
    {
        foreach (var a in Assets)
        {
            if (a.Id == asset.Id)
            {
                a.Name = newName;
                IsModified = true;
                return a;
            }
        }
        return null;
    }
    
    public static Asset Semantic(Asset asset, string semantic)
    {
        foreach (var a in Assets)
        {
            if (a.Id == asset.Id)
            {
                a.Semantic = semantic;
                IsModified = true;
                return a;
            }
        }
        return null;
    }
    
    /// <summary>
    /// Builds a new asset from the given one with a fresh Id; this method does not add the new
    /// asset to Assets.
    /// </summary>
    public static Asset DuplicateById(Asset asset, string name = null)
    {
        if (Assets == null)
        {
            LoadAssetsFromJson();
        }

        if (asset == null) return null;

        //This is for Standards
        var isStandard = false;
        // If the source's Id is not in the cache, the source itself is appended to Assets, so it
        // becomes cached even though only the copy is returned.
        foreach (var a in Assets)
        {
            if (a.Id == asset.Id)
            {
                isStandard = true;
                break;
            }
        }

        if (!isStandard)
        {
            Assets = Assets.Append(asset).ToArray();
            IsModified = true;
        }

        var newAsset = new Asset();
        // GetId picks a random Id that no cached asset uses.
        newAsset.Id = GetId();
        // Without a name the copy is named after its source, so "Oval" becomes "Oval (Copy)".
        if (name != null)
            newAsset.Name = name;
        else
            newAsset.Name = asset.Name + " (Copy)";
 
            // Crear directorio si no existe
        var preview = NewPreviewFileName(asset.Type, out var fullPath);
        // The source preview is a path relative to AssetsFolder. When that file exists it is
        // copied under the new user name, giving the copy its own preview file. The GUID in that
        // name keeps File.Copy from meeting an existing file.
        var path = Path.Combine(AssetsFolder, asset.Preview);
        
        if (File.Exists(path))
            File.Copy(path, fullPath);
        
        newAsset.Parameters = asset.Parameters;
        newAsset.ParametersRight = asset.ParametersRight;
        newAsset.Type = asset.Type;
        newAsset.Preview = preview;
        newAsset.Version = asset.Version;

        IsModified = true;
        return newAsset;
    }
    
    public static Asset DuplicateByIndex(int index)
    {
        // index is matched against Id, not used as an array position, and Array.Find needs a
        // loaded cache. The copy from DuplicateById is then appended. Null is returned when no
        // asset has that Id.
        var asset = Array.Find(Assets, asset => asset.Id == index);
        if (asset == null) return null;
        
        var duplicated = DuplicateById(asset);
        
        // Convertir arreglo en lista
        var assets = new List<Asset>();
        // Agregar elementos existentes
        assets.AddRange(Assets);
        assets.Add(duplicated);

        // Reconstruir el arreglo
        Assets = assets.ToArray();
        IsModified = true;
        
        return duplicated;
    }

    /// <summary>
    /// Creates a stored copy of the default asset for the type under the given name.
    /// GetDefaultAssetFor chooses the source, DuplicateById copies it, and the copy is appended to
    /// Assets. Returns null when no asset of that type exists.
    /// </summary>
    public static Asset NewAsset(TypeOfAssetBackend type, string name = "My curve")
    {
        if (Assets == null || Assets.Length == 0)
        {
            GetAssets();
        }
        var assetDefault = GetDefaultAssetFor(type);
        if (assetDefault == null)
            return null;

        var asset = DuplicateById(assetDefault, name);

        // Convertir arreglo en lista
        var assets = new List<Asset>();
        // Agregar elementos existentes
        assets.AddRange(Assets);
        assets.Add(asset);

        // Reconstruir el arreglo
        Assets = assets.ToArray();
        IsModified = true;
        
        

        return asset;
    }
    
    /// <summary>
    /// Removes every cached asset whose Id equals index and reports whether one existed. The
    /// preview file on disk is not deleted.
    /// </summary>
    public static bool DeleteById(int index)
    {
        var asset = Array.Find(Assets, asset => asset.Id == index);
        if (asset == null) return false;
        
        var path = Path.Combine(AssetsFolder, asset.Preview);
        Assets = Assets.Where(asset => asset.Id != index).ToArray();
        IsModified = true;
        return true;
    }

    /// <summary>
    /// Draws values from 0 up to int.MaxValue - 1, because the upper bound of Random.Next is
    /// exclusive. It draws again until the value matches no cached Id, and it needs Assets to be
    /// non-null.
    /// </summary>
    static int GetId()
    {
        var r = new Random();
        var seguir = true;
        var n = 0;
        var nMax = 0;
        var nMin = int.MaxValue;
        while (seguir)
        {
            seguir = false;
            n = r.Next(nMax, nMin);
            foreach (var asset in Assets)
            {
                if (asset.Id == n)
                    seguir = true;
            }
        }

        return n;
    }

    public static string NewPreviewFileName(string typeString, out string fullPath)
    {
        // The GUID makes every name unique. For type RING_PROFILE the returned name is
        // "RING_PROFILE/USER_<guid>.jpg" and fullPath is
        // AssetsFolder/RING_PROFILE/USER_<guid>.jpg.
        var previewName = "USER_" + Guid.NewGuid().ToString() + ".jpg";
        // Without a type the file sits directly in AssetsFolder and the returned name has no
        // folder part.
        if (string.IsNullOrEmpty(typeString))
        {
            fullPath = Path.Combine(AssetsFolder, previewName);
            return previewName;
        }

        var folderPath = Path.Combine(AssetsFolder, typeString);

        // The type folder is created on demand so that a later copy or save into fullPath has a
        // directory to write to.
        if (!Directory.Exists(folderPath))
            Directory.CreateDirectory(folderPath);
        fullPath = Path.Combine(folderPath, previewName);
        return typeString + "/" + previewName;
    } 
    
    /// <summary>
    /// Renders a 700 by 700 preview of the asset into a new user preview file and returns its
    /// relative name for use as Asset.Preview.
    /// </summary>
    public static string GeneratePreviewImage(Asset asset)
    {
        var imageName = NewPreviewFileName(asset.Type, out string fullPath);
        int width = 700;
        int height = 700;

        Bitmap bitmap = new Bitmap(width, height);
        Graphics g = Graphics.FromImage(bitmap);
        var m = new System.Drawing.Drawing2D.Matrix();
        var tx = 350;
        var ty = 350;
        // Moving the origin to the image centre makes drawing coordinates run from -350 to 350.
        // The grid is drawn first, then the guides, with the curve on top.
        m.Translate(tx, ty);
        g.Transform = m;
        
        g.Clear(Color.White);
        DrawGridOnGraphics(ref g);
        DrawAuxOnGraphics(asset, ref g);
        DrawSegmentsOnGraphics(asset, ref g);
        
        // Guardar en un archivo
        bitmap.Save(fullPath, System.Drawing.Imaging.ImageFormat.Png);
        bitmap.Dispose();

        return imageName;
    }

    static void DrawGridOnGraphics(ref Graphics g)
    {
        var gridSize = 100;
        var color = Color.FromArgb(238, 238, 238);
        var pen = new Pen(color, 5);
        
        // With a step of 100 the lines fall at -350, -250, and so on up to 350, giving eight
        // vertical and eight horizontal lines.
        for (int i = -350; i <= 350; i += gridSize)
        {
            g.DrawLine(pen, i, -350, i, 350);
            g.DrawLine(pen, -350, i, 350, i);
        }
    }
   
    private static void DrawSegmentsOnGraphics(Asset asset, ref Graphics g)
    {
        // Recalcular la curva basada en el nuevo tamaño
        FactorCorreccio(asset, out var factorX, out var factorY);
        // The sizes passed to AssetTools.GetCurve are 350 multiplied by each factor from
        // FactorCorreccio.
        var curve = AssetTools.GetCurve(asset, 350d * factorX, 350d * factorY);
        
        // Dividir la curva y dibujar como segmentos
        var parameters = curve.DivideByCount(100, true);
        var lineColor = Color.FromArgb(255, 150, 0);
        var lineThickness = 16;
        var penContour = new Pen(lineColor, lineThickness);
        for (int i = 0; i < parameters.Length - 1; i++)
        {
            var p1 = curve.PointAt(parameters[i]);
            var p2 = curve.PointAt(parameters[i + 1]);
                
            // Y is negated because image Y grows downward while curve Y grows upward.
            var pt1 = new PointF((float)p1.X, (float)-p1.Y);
            var pt2 = new PointF((float)p2.X, (float)-p2.Y);
 
            g.DrawLine(penContour, pt1, pt2);
        }
        var pts1 = curve.PointAt(parameters[0]);
        var pts2 = curve.PointAt(parameters[parameters.Length-1]);
        var p1s = new PointF((float)pts1.X, (float)-pts1.Y);
        var p2s = new PointF((float)pts2.X, (float)-pts2.Y);
        
        // This final line joins the last sample to the first, closing the outline.
        g.DrawLine(penContour, p1s, p2s);
    }
    private static void DrawAuxOnGraphics(Asset asset, ref Graphics g)
    {
        var lineColor = Color.FromArgb(255, 150, 0);
        var pen = new Pen(lineColor, 8);
        var colorRelleno = Color.FromArgb(0, 72, 255, 150);
        var brushRelleno = new SolidBrush(colorRelleno);
        // External ring profiles get a reference circle of diameter 200 centred on the origin;
        // bezel and peghead profiles get a filled guide polygon.
        if (asset.Type == TypeOfAssetBackend.EXTERNAL_RING_PROFILE.ToString())
            g.DrawEllipse(pen, -100, -100, 200, 200);
        if ((asset.Type == TypeOfAssetBackend.BEZEL_PROFILE.ToString()) 
            || (asset.Type == TypeOfAssetBackend.PEGHEAD_PROFILE.ToString()))
        {
            // Rellena el polígono
            var points = new List<PointF>();
            points.Add(new PointF(-300, -6));
            points.Add(new PointF(-176, 100));
            points.Add(new PointF(0, -50));
            points.Add(new PointF(0, -60));
            points.Add(new PointF(-76, -113));
            points.Add(new PointF(-276, -113));
            points.Add(new PointF(-352, -60));
            points.Add(new PointF(-352, -50));
            g.FillPolygon(brushRelleno, points.ToArray()); 
        }  
    }

    /// <summary>
    /// Works out the height-to-width ratio of the asset's points for sizing the preview curve. The
    /// bounding box covers Parameters and, when present, RightHalfPoints. Parameters needs at least
    /// one point.
    /// </summary>
    private static void FactorCorreccio(Asset asset, out double factorX, out double factorY)
    {
        factorX = 1;
        factorY = 1;

        var parameters = asset.Parameters;
        
        double minX = parameters[0].X;
        double maxX = parameters[0].X;
        double minY = parameters[0].Y;
        double maxY = parameters[0].Y;

        foreach (var param in parameters)
        {
            if (param.X < minX) minX = param.X;
            if (param.X > maxX) maxX = param.X;
            if (param.Y < minY) minY = param.Y;
            if (param.Y > maxY) maxY = param.Y;
        }
        
        var rightParameters = asset.RightHalfPoints();
        if (rightParameters != null)
        {
            foreach (var param in rightParameters)
            {
                if (param.X < minX) minX = param.X;
                if (param.X > maxX) maxX = param.X;
                if (param.Y < minY) minY = param.Y;
                if (param.Y > maxY) maxY = param.Y;
            }
        }
        var anchura = Math.Abs(maxX - minX);
        var altura = Math.Abs(maxY - minY);
        
        // For the listed types without a right half the width is doubled. For example, X from 0 to
        // 2 and Y from 0 to 3 on a RING_PROFILE give width 4, height 3, factorY 0.75 and factorX
        // 1.
        if ((rightParameters == null) 
            && ((asset.Type == TypeOfAssetBackend.RING_PROFILE.ToString()) 
            || (asset.Type == TypeOfAssetBackend.EXTERNAL_RING_PROFILE.ToString()) 
            || (asset.Type == TypeOfAssetBackend.SIGNET_TOP_PROFILE.ToString()) 
            || (asset.Type == TypeOfAssetBackend.CHANNEL_PROFILE.ToString()) 
            || (asset.Type == TypeOfAssetBackend.CLOSED_PROFILE.ToString()) 
            || (asset.Type == TypeOfAssetBackend.CHARM_PROFILE.ToString())))
            anchura *= 2;
        factorY = altura / anchura;
        // Peghead profiles are flattened to 80% of that ratio. Bezel profiles ignore the ratio and
        // use the fixed factors 0.625 and 1.
        if (asset.Type == TypeOfAssetBackend.PEGHEAD_PROFILE.ToString())
        {
            factorY *=  0.8;
        }
        else if (asset.Type == TypeOfAssetBackend.BEZEL_PROFILE.ToString())
        {
            factorX = 0.625;
            factorY = 1;
        }
    }
}

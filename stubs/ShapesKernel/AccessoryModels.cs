// Stands in for the maker's jewelry geometry kernel (no registry serves it): accessory and pattern models (plain data).
namespace ShapesKernel.Models
{
    public enum ReliefMode { Embossed, Engraved }
    public enum PlateMode { Off, On, Rectangular }

    public partial class Bead
    {
        public string Profile { get; set; } = "ROUND";
        public double Height { get; set; } = 4;
        public double Width { get; set; } = 4;
        public double Length { get; set; } = 4;
        public double Radius { get; set; } = 0.5;
        public double HoleDiameter { get; set; } = 1;
    }

    public partial class BailProfile
    {
        public Asset Profile { get; set; } = new Asset();
        public double Height { get; set; } = 1;
        public double Width { get; set; } = 1.5;
    }

    public partial class Bail
    {
        public double DiameterTop { get; set; } = 4;
        public BailProfile TopProfile { get; set; } = new BailProfile();
        public double DiameterBottom { get; set; } = 3;
        public BailProfile BottomProfile { get; set; } = new BailProfile();
        public double Distance { get; set; } = 2;
    }

    public partial class Charm
    {
        public Asset CharmCurve { get; set; } = new Asset();
        public double Height { get; set; } = 15;
        public double Width { get; set; } = 15;
        public string FinishingType { get; set; } = "MIRROR";
        public double Thickness { get; set; } = 1;
        public double TopThickness { get; set; } = 0.8;
        public double BottomThickness { get; set; } = 0.8;
    }

    public partial class BangleTopProfile
    {
        public Asset TopProfile { get; set; } = new Asset();
        public double TopHeight { get; set; } = 2;
        public double TopWidth { get; set; } = 5;
        public string Type { get; set; } = "SOLID";
        public double Height { get; set; } = 0.5;
        public double Thickness { get; set; } = 1;
    }

    public partial class BangleBottomProfile
    {
        public Asset BottomProfile { get; set; } = new Asset();
        public double BottomHeight { get; set; } = 2;
        public double BottomWidth { get; set; } = 5;
        public string Type { get; set; } = "SOLID";
        public double Height { get; set; } = 0.5;
        public double Thickness { get; set; } = 1;
    }

    public partial class BangleMidProfile
    {
        public bool MidEnable { get; set; }
        public Asset MidProfile { get; set; } = new Asset();
        public double MidHeight { get; set; } = 2;
        public double MidWidth { get; set; } = 5;
    }

    public partial class Bangle
    {
        public string BangleType { get; set; } = "CLOSE";
        public double Height { get; set; } = 50;
        public double Width { get; set; } = 60;
        public double Operture { get; set; } = 25;
        public BangleTopProfile TopProfile { get; set; } = new BangleTopProfile();
        public BangleBottomProfile BottomProfile { get; set; } = new BangleBottomProfile();
        public BangleMidProfile MidProfile { get; set; } = new BangleMidProfile();
    }

    public partial class NamedPendant
    {
        public string Texte { get; set; } = "Name";
        public ReliefMode ReliefMode { get; set; } = ReliefMode.Embossed;
        public PlateMode PlateMode { get; set; } = PlateMode.Off;
        public string Font { get; set; } = "Arial";
        public string Style { get; set; } = "Regular";
        public double Height { get; set; } = 8;
        public double PlateOffset { get; set; } = 1;
        public double PlateThickness { get; set; } = 0.8;
    }

    public partial class SmartProfiles
    {
        public SectionProfile[] SectionProfile { get; set; } = new SectionProfile[0];
    }

    public partial class Milgrain
    {
        public double Diameter { get; set; } = 0.6;
        public double Overlapping { get; set; } = 0.1;
    }

    public partial class Rope
    {
        public double Diameter { get; set; } = 2;
        public double Width { get; set; } = 1;
        public int Threads { get; set; } = 2;
        public int Turns { get; set; } = 10;
    }

    public partial class Voronoi
    {
        public int Points { get; set; } = 50;
        public double Thickness { get; set; } = 0.5;
        public double Height { get; set; } = 1;
    }

    public partial class HoneyComb
    {
        public double Diameter { get; set; } = 2;
        public double Thickness { get; set; } = 0.4;
        public double Height { get; set; } = 1;
    }

    public partial class Texture3D
    {
        public string TextureName { get; set; }
        public double Height { get; set; } = 0.3;
        public double Rotation { get; set; }
        public int U { get; set; } = 10;
        public int V { get; set; } = 10;
        public double UDisplacement { get; set; }
        public double VDisplacement { get; set; }
    }
}

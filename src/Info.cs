/*
 * A static table of fixed settings for each zone, keyed by the Zones enum and read through
 * Info.ZonesInfo. The four main zones hold five levels each, and each puzzle zone holds one.
 */
using System.Collections.Generic;

namespace taldemex
{
    public class ZoneInfo
    {
        public int Levels;
        public string FileHeader;
        public int PointRequirement;
        public int LevelNumber;
        public float Timer;
        public int UnlockRequirement;
        public string Name;

        /// <summary>
        /// Timer arrives as an int and is widened into the float field.
        /// </summary>
        public ZoneInfo(int Levels, string FileHeader, int PointRequirement, int LevelNumber, int Timer, int UnlockRequirement, string Name)
        {
            this.Levels = Levels;
            this.FileHeader = FileHeader;
            this.PointRequirement = PointRequirement;
            this.LevelNumber = LevelNumber;
            this.Timer = Timer;
            this.UnlockRequirement = UnlockRequirement;
            this.Name = Name;
        }
    }
    public class Info
    {
        /// <summary>
        /// Debug uses level number -1, outside the 0 to 8 range of the other entries. The tutorial
        /// has an unlock requirement of 0, like Debug.
        /// </summary>
        public static readonly Dictionary<Zones, ZoneInfo> ZonesInfo = new Dictionary<Zones,ZoneInfo>() 
        {
            {Zones.Debug, new ZoneInfo(2, "Debug", 50, -1, 100, 0, "Debug")},

            {Zones.Tutorial, new ZoneInfo(4, "Level_00", 10000, 0, 220, 0, "Tutorial")},
            {Zones.One, new ZoneInfo(5, "Level_10", 200000, 1, 200, 1, "Zone 1")},
            {Zones.Two, new ZoneInfo(5, "Level_20", 265000, 2, 200, 4, "Zone 2")},
            {Zones.Three, new ZoneInfo(5, "Level_30", 255000, 3, 200, 6, "Zone 3")},
            {Zones.Four, new ZoneInfo(5, "Level_40", 160000, 4, 200, 9, "Zone 4")},

            {Zones.Five, new ZoneInfo(1, "Level_50", 57000, 5, 70, 7, "Puzzle 1")},
            {Zones.Six, new ZoneInfo(1, "Level_60", 30000, 6, 30, 10, "Puzzle 2")},
            {Zones.Seven, new ZoneInfo(1, "Level_70", 69000, 7, 90, 10, "Puzzle 3")},
            {Zones.Eight, new ZoneInfo(1, "Level_80", 500000, 8, 20, 12, "Puzzle 4")} 
        };
    }
}

// Stand-in for the host game's mod loader (namespace BaseMod): a plain stand-in, not the loader.
// It holds what the mod calls (ArtWorks, Tools.MakeLorId) and the one load step the loader runs
// for a mod, which the start (example/) and the tests call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace BaseMod
{
    public class Harmony_Patch
    {
        /// <summary>The loaded mod's images from its ArtWork folder, by file name without extension.</summary>
        public static Dictionary<string, Sprite> ArtWorks = new Dictionary<string, Sprite>();
    }

    public static class Tools
    {
        /// <summary>The package id of the loaded mod; the load step sets it.</summary>
        public static string PackageId = "";

        public static LorId MakeLorId(int id)
        {
            return new LorId(PackageId, id);
        }
    }

    public static class ModLoader
    {
        /// <summary>
        /// Loads a mod as the loader does: the ArtWork/*.png beside its assembly go into ArtWorks,
        /// then one instance of every type named Harmony_Patch in it is created. Harmony patches
        /// stack, so this runs once per process.
        /// </summary>
        public static void Load(Assembly mod)
        {
            string folder = Path.GetDirectoryName(mod.Location);
            Tools.PackageId = mod.GetName().Name;
            foreach (string file in Directory.GetFiles(Path.Combine(folder, "ArtWork"), "*.png"))
            {
                Texture2D texture = new Texture2D(2, 2);
                ImageConversion.LoadImage(texture, File.ReadAllBytes(file));
                Harmony_Patch.ArtWorks[Path.GetFileNameWithoutExtension(file)] = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100, 0, SpriteMeshType.FullRect);
            }
            foreach (Type type in mod.GetTypes())
            {
                if (type.Name == "Harmony_Patch")
                {
                    Activator.CreateInstance(type);
                }
            }
        }
    }
}

// Stand-in for Futile, the game's 2D sprite layer: sprites and an atlas manager, no rendering.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Futile
{
    public static FAtlasManager atlasManager = new FAtlasManager();
}

public class FAtlasElement
{
    public string name;
}

public class FAtlasManager
{
    // The game's own elements, loaded at its start.
    readonly Dictionary<string, FAtlasElement> elements = new[] { "Futile_White", "SmallSpear" }.ToDictionary(n => n, n => new FAtlasElement { name = n });

    public FAtlasElement GetElementWithName(string name) => elements.TryGetValue(name, out FAtlasElement element) ? element : throw new KeyNotFoundException("Couldn't find element named '" + name + "'");

    /// <summary>Reads imagePath + ".png" from the first active mod folder that holds it; the element takes the path as its name.</summary>
    public void LoadImage(string imagePath)
    {
        string file = ModManager.ActiveMods.Select(mod => Path.Combine(mod, imagePath + ".png")).FirstOrDefault(File.Exists);
        if (file == null) throw new FileNotFoundException("Couldn't load image " + imagePath + ".png from the mod folders", imagePath + ".png");
        File.ReadAllBytes(file);
        elements[imagePath] = new FAtlasElement { name = imagePath };
    }
}

public class FNode
{
    public bool isVisible = true;
    public float alpha = 1f, scaleX = 1f;
    public float scaleY { get; set; } = 1f;
    public float scale { get => scaleX; set => scaleX = scaleY = value; }
}

public class FSprite(string elementName) : FNode
{
    public FAtlasElement element = Futile.atlasManager.GetElementWithName(elementName);
    public Color color = new Color(1f, 1f, 1f);
}

public class TriangleMesh(int vertices) : FSprite("Futile_White")
{
    public Color[] verticeColors = new Color[vertices];
}

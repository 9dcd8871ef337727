using System;
using System.Collections.Generic;
using System.IO;
using StubEngine;
using UnityEngine;

// A location scene, loaded over the Hog scene: HogScene with its two worlds (the second, a copy,
// is the other picture of a differences game) and the item names, built from the
// location's layout in data/Locations/<LocationID>.xml (PhotoshopHog, as XmlSerializer writes it).
// A layer's X and Y are its top-left corner in the picture, y down; a world unit is a picture pixel,
// with the picture's centre at the world's origin.
static class LocationScene
{
    internal static void Register()
    {
        foreach (string file in Directory.GetFiles(Path.Combine(Host.DataFolder, "Locations"), "*.xml"))
        {
            string id = Path.GetFileNameWithoutExtension(file);
            Host.RegisterScene(id, () => Create(XML.LoadFromFile<PhotoshopHog>(file)));
        }
    }

    static void Create(PhotoshopHog layout)
    {
        var scene = Build.Object(layout.Name).AddComponent<HogScene>();
        scene.Pairs = layout.Pairs;
        scene.World = World("World", layout);
        scene.World2 = World("World2", layout);
        scene.LocalizationConfig = scene.gameObject.AddComponent<HogLocalizationConfig>();
        scene.LocalizationConfig.Items = Build.Data<ItemNames>(Path.Combine("Locations", "Items.json")).Items;
        var icons = scene.gameObject.AddComponent<HogIcons>();
        icons.Icons = new List<Sprite>();
        foreach (HogGroup group in scene.World.Groups) icons.Icons.Add(group.Icon);
    }

    static HogWorld World(string name, PhotoshopHog layout)
    {
        var world = Build.Object(name).AddComponent<HogWorld>();
        world.Pairs = world.PairsMode = layout.Pairs;
        world.BackSprite = Resources.Load<Sprite>(layout.Name);
        world.Groups = new List<HogGroup>();
        foreach (PhotoshopHog.Group data in layout.Groups)
        {
            var group = Build.Object(data.Name, world.transform).AddComponent<HogGroup>();
            group.Init(data.GroupType, data.Difficulty, data.Variant, data.ID);
            foreach (PhotoshopHog.Layer layer in data.Layers)
            {
                var rect = new Rect(layer.X - layout.Width / 2f, layout.Height / 2f - layer.Y - layer.Height, layer.Width, layer.Height);
                var image = Build.Object(layer.Name, group.transform, rect.center.x, rect.center.y, layer.Width, layer.Height);
                image.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(layer.Name);
                group.AddLayer(layer.LayerType, image, data.Name);
                if (layer.CollisionType != PhotoshopHog.CollisionType.None)
                    group.SetHitData(layer.CollisionType, null, 0, rect);
            }
            world.Groups.Add(group);
        }
        return world;
    }

    [Serializable]
    class ItemNames
    {
        public List<LocalizedString> Items;
    }
}

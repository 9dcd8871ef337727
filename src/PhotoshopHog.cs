/*
 * Describes a layered scene layout in a form read and written through XML serialization. A
 * document holds groups, and each group holds layers with placement, material and collision
 * settings. GroupType separates scenery Elements from findable Items, and MaxItemDifficulty sets
 * how many difficulty buckets HogScene builds.
 */
using System.Xml.Serialization;

#pragma warning disable 162 // unreachable code detected
public class PhotoshopHog 
{
	public enum LayerType
	{
		Image = 0, 
		Cover = 1,
		Shadow = 2,
		Mask = 3,
		Count = 4
	}

	public enum GroupType
	{
		Element = 0,
		Item = 1
	}

	public enum MaterialType
	{
		Standard = 0,
		Solid = 1,
		Add = 2,
		Multiply = 3
	}

	public enum CollisionType
	{
		None = 0,
		Pixel = 1,
		Box = 2
	}

	public static bool OneMinItemDifficulty = true;
	public static int MaxItemDifficulty = 5;

	public string Name = null;
	public int Width;
	public int Height;
	public bool Pairs;
	public Group[] Groups;

	public class Group
	{
		public GroupType GroupType;
		public string Name = null;
		public string ID = null;
		public Layer[] Layers;
		public int Difficulty;
		public int Variant;

		/// <summary>
		/// Scans the layers and returns true at the first Mask layer.
		/// </summary>
		public bool HasMaskLayer()
		{
			for (int i = 0; i < Layers.Length; i++)
			{
				if (Layers[i].LayerType == LayerType.Mask)
				{
					return true;
				}
			}
			return false;
		}
	}

	public class Layer
	{
		/// <summary>
		/// Excluded from XML, so it stays -1 unless code sets it.
		/// </summary>
		[XmlIgnore]
		public int Index = -1;
		public LayerType LayerType;
		public string Name;
		public float X;
		public float Y;
		public float Width;
		public float Height;
		public MaterialType MaterialType;
		public string MaterialName = null;
		public CollisionType CollisionType;
	}
}

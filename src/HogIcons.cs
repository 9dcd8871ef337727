/*
 * Provides a scene-wide lookup of icon sprites by sprite name, built at Awake from Icons and
 * cleared on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class HogIcons : MonoBehaviour
{
  public static HogIcons Instance;
  public List<Sprite> Icons;
  
  Dictionary<string, Sprite> _Sprites;
  
  private void Awake()
  {
    Instance = this;
    _Sprites = new Dictionary<string, Sprite>();
    for (int i = 0; i < Icons.Count; i++)
    {
      // Dictionary.Add throws if two sprites share a name.
      _Sprites.Add(Icons[i].name, Icons[i]);
    }
  }
  
  public Sprite Get(string key)
  {
    if (!_Sprites.ContainsKey(key))
    {
      Debug.LogError("No sprite for " + key);
      return null;
    }
    return _Sprites[key];
  }
  
  private void OnDestroy()
  {
    Instance = null;
  }
}

using System;
using UnityEngine;

public class RenderTextureCombiner
{
  /// <summary>
  /// One layer to draw over a material: its colour texture and its bump map, either may be null.
  /// </summary>
  public class MulTexProperty
  {
    public String name;
    public Texture2D tex;
    public Texture2D bump;
  }
}

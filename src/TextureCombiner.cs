using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws layers over copies of a material's main texture and bump map, in list order, each blended
/// by its own alpha.
/// </summary>
public class TextureCombiner
{
  readonly Material _material;
  readonly IList<RenderTextureCombiner.MulTexProperty> _layers;

  public TextureCombiner(Material material, IList<RenderTextureCombiner.MulTexProperty> layers)
  {
    _material = material;
    _layers = layers;
  }

  public void Apply()
  {
    Combine("_MainTex", layer => layer.tex);
    Combine("_BumpMap", layer => layer.bump);
  }

  void Combine(String property, Func<RenderTextureCombiner.MulTexProperty, Texture2D> select)
  {
    Texture2D source = _material.GetTexture(property) as Texture2D;
    if (null == source)
    {
      return;
    }
    Color[] pixels = source.GetPixels();
    foreach (var layer in _layers)
    {
      Texture2D tex = select(layer);
      if (null == tex)
      {
        continue;
      }
      // A layer of another size is sampled at the same relative position.
      Color[] layerPixels = tex.GetPixels();
      for (int y = 0; y < source.height; y++)
      {
        for (int x = 0; x < source.width; x++)
        {
          Color c = layerPixels[y * tex.height / source.height * tex.width + x * tex.width / source.width];
          int i = y * source.width + x;
          pixels[i] = Color.Lerp(pixels[i], c, c.a);
        }
      }
    }
    Texture2D result = new Texture2D(source.width, source.height) { name = source.name };
    result.SetPixels(pixels);
    result.Apply();
    _material.SetTexture(property, result);
  }
}

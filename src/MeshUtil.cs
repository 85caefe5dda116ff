using System;
using UnityEngine;

public static class MeshUtil
{
  /// <summary>
  /// The first descendant of parent with exactly that name, depth first, or null.
  /// </summary>
  public static Transform FindChildByName(String name, Transform parent)
  {
    for (int i = 0; i < parent.childCount; i++)
    {
      Transform child = parent.GetChild(i);
      if (child.name == name)
      {
        return child;
      }
      Transform found = FindChildByName(name, child);
      if (null != found)
      {
        return found;
      }
    }
    return null;
  }
}

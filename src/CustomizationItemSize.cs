/*
 * Lets one item point at separate meshes for slim and fat bodies, and falls back to Widget3D for
 * any other body type.
 */
using System;
using UnityEngine;

public class CustomizationItemSize : CustomizationItem
{
  public String Widget3dSlim;
  
  public String Widget3dFat;
  
  public override String GetItemPath(CustomizationItem.BodyTypes bodytype)
  {
    if ( CustomizationItem.BodyTypes.Slim == bodytype )
    {
      return Widget3dSlim;
    }
    if (CustomizationItem.BodyTypes.Fat == bodytype )
    {
      return Widget3dFat;
    }
    return base.GetItemPath(bodytype);
  }
}

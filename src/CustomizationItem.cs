/*
 * A mesh item with a mesh path, a body and race type, a flag that keeps covered body parts
 * visible, and blend-shape weights.
 */
using System;
using UnityEngine;

[Serializable]
public class CustomizationItem : BaseItem
{

  public enum StatureType
  {
    Small,
    Normal,
    Tall
  }
    
  public enum BodyTypes
  {
    None = 0x0000,
    Normal = 0x0002,
    Fat = 0x0004,
    Slim = 0x0008
  }
		
  public enum RaceTypes
  {
    None = 0x0000,
    Afro = 0x0010,
    Caucasian = 0x0020,
    Asian = 0x0040
  }

	public String Widget3D;
	
	public BodyTypes bodyType;
	
	public RaceTypes raceType;
	
  public bool noHideBody;
  
  public float[] blendShapeWeight;
	
  protected override Int32 CalculateIdHashCode()
  {
    // Adds 10000 times the sum of body and race type: a Body item with id 5 (base key 502) that is
    // Fat (4) and Asian (64) gets 502 + 10000 * 68 = 680502.
    return base.CalculateIdHashCode() + 10000 * ((Int32)bodyType + (Int32)raceType );
  }
  
  public virtual String GetItemPath(BodyTypes bodytype)
  {
    return Widget3D;
  }
}

/*
 * A ScriptableObject that holds an item's serialized name, id, customization type and icon name.
 * It exposes them through virtual getters, along with a lazily computed integer key that combines
 * type and id for lookups.
 */
using System;
using UnityEngine;

[Serializable]
public class CommonBaseItem : ScriptableObject, ICustomItem
{
	public enum CustomizationItemTypes : int
	{
        None = 0,
        
		Head = 1,
		Body = 2,
		
		Elbow = 3,
		Foot = 4,
		Arms = 5,
		Hips = 6,
		Knees = 7,
		Shin = 40,

		Glass = 8,
		Hat = 9,
		Haircut = 10,
		Torso = 11,
		Mask = 12,

		Tatoo = 13,
		TatooHead = 14,
		TattoTorsoBack = 15,
		TatooTorsoFront = 16,
		TattoFace = 17,
		TattoArm = 18,

		TorsoDress = 19,
		HairCut = 20,
		Beard = 21,

		Shorts = 30,
		KShorts = 31,
		Trousers = 32,
	  
		Max = 100,
	}

	[SerializeField]
	private string Name;
	
	[SerializeField]
	private int ItemID;

	[SerializeField]
	private CustomizationItemTypes CustomizationItemType;
	
	[SerializeField]
	private string IconUIName;
  
  public const Int32 idMax = 100;

  /// <summary>
  /// -1 marks the key as not yet computed; the property fills it on first read and returns the
  /// cached value afterwards.
  /// </summary>
  private Int32 _idHashCode = -1;

	public CommonBaseItem ()
	{
	}

  private Int32 IdHashCode
  {
    get
    {
      if (_idHashCode == -1)
      {
        _idHashCode = CalculateIdHashCode();
      }
      return _idHashCode;
    }
  }
  
  public virtual Int32 GetId()
  {
    return ItemID;
  }
	
  public virtual String GetName()
  {
    return Name;
  }
	
  public virtual String GetIconUIName()
  {
    return IconUIName;
  }
  public virtual CustomizationItemTypes GetCustomType()
	{
    return CustomizationItemType;
	}
  public virtual Int32 GetIdHashCode()
	{
    return IdHashCode;
  }

  public static Int32 CalculateIdHashCode(CustomizationItemTypes type, Int32 id)
  {
    // The type occupies the part below idMax and the id the part above it: a Body (2) item with id
    // 5 gives 2 + 5 * 100 = 502.
    return (Int32)type + id * idMax;
  }

  /// <summary>
  /// Subclasses override this to add more fields to the key; IdHashCode calls it once and caches
  /// the result.
  /// </summary>
  protected virtual Int32 CalculateIdHashCode()
  {
    return CalculateIdHashCode(CustomizationItemType, ItemID);
  }
}

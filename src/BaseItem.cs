/*
 * Adds a sub-type and a mask texture path to the common item, and decides whether an item shows
 * for the current head-dress and pants choices.
 */
using System;

[Serializable]
public class BaseItem : CommonBaseItem
{
  public enum CategoryTypes
  {
    Pants = 0x0001,
    Head = 0x0002,
  }

  public enum ItemSubTypes
  {
    None = 0x0000,  
    PantsShort = 0x0001,
    PantsMiddle = 0x0002,
    PantsLong = 0x0004,
    HeadSimple = 0x0008,
    HeadMask = 0x0010,
  }

  public BaseItem.ItemSubTypes ItemSubType;

  public String MaskTexture = String.Empty;

  /// <summary>
  /// Compares by equality rather than by flags: an ItemSubType of None always shows, and otherwise
  /// only an exact match with head or pants does.
  /// </summary>
  public bool IsItemVisible(ItemSubTypes head, ItemSubTypes pants)
  {
    if (ItemSubTypes.None == ItemSubType)		//	Type none
      return true;
    else
      if (head == ItemSubType)				//	Head types
        return true;
    else
        if (pants == ItemSubType)			//	Pants types
        return true;
    else
        return false;
  }
}

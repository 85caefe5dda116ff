using System;

/// <summary>
/// An item of the catalogue, as AssetsManager, CustomInfo and the builders look it up.
/// </summary>
public interface ICustomItem
{
  Int32 GetId();
  String GetName();
  String GetIconUIName();
  CommonBaseItem.CustomizationItemTypes GetCustomType();
  Int32 GetIdHashCode();
}

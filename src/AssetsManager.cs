/*
 * Loads every CommonBaseItem asset under a Resources path into a list once, at construction, and
 * answers lookups on it by type, id, id hash, or race and body type. Each lookup scans the list in
 * order and returns the first match, so if there are duplicates the earliest loaded asset wins.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class AssetsManager
{
  private List<ICustomItem> _items;
  public AssetsManager(String path)
  {
    ReLoadCustomItems(path);
  }
  
  void ReLoadCustomItems(String path)
  {
    // A new list replaces any earlier contents, so a reload never merges with previous results.
    _items = new List<ICustomItem>();
    CommonBaseItem[] items = Resources.LoadAll<CommonBaseItem>(path);
    
    foreach (CommonBaseItem item in items)
    {
      if (item == null)
      {
        continue;
      }
      _items.Add(item);
    }
  }
  
  public CustomizationItem FindHead(Int32 id)
  {
    return _items.Find(item => item.GetCustomType() == CommonBaseItem.CustomizationItemTypes.Head && item.GetId() == id) as CustomizationItem;
  }
  
  public IList<ICustomItem> FindItems(CommonBaseItem.CustomizationItemTypes itype)
  {
    return _items.FindAll(item => item.GetCustomType() == itype);
  }
  
  public CustomizationItem FindBody(CustomizationItem.RaceTypes raceType, CustomizationItem.BodyTypes bodyType)
  {
    List<ICustomItem> ItemList = _items.FindAll(item => item.GetCustomType() == CommonBaseItem.CustomizationItemTypes.Body);
    
    foreach (ICustomItem item in ItemList)
    {
      CustomizationItem obj = item as CustomizationItem;
      if (null == obj)
      {
        continue;
      }

      if (obj.raceType == raceType && obj.bodyType == bodyType)
      {
        return obj;
      }
    }
    
    Debug.LogWarning(String.Format("[FindBody] Don't find body {0}, race {1}", bodyType, raceType));
    
    return null;
  }
  
  public ICustomItem FindItem(Int32 hashcodeid)
  {
    // Matches GetIdHashCode. For CustomizationItem that key also includes body and race type, so
    // items with the same type and id can still have different keys.
    return _items.Find(item => item.GetIdHashCode() == hashcodeid);
  }
  
  public ICustomItem FindItem(CommonBaseItem.CustomizationItemTypes type, Int32 itemId)
  {
    return _items.Find(item => item.GetCustomType() == type && item.GetId() == itemId);
  }
}

/*
 * Keeps one character's customization choices: body, race and stature settings, the current
 * head-dress and pants categories, and a list of entries. Each entry stores a hash code and
 * resolves it to an item through the AssetsManager, caching the item once it is found. SetItemId
 * replaces whatever entry resolves to the given customization type, adding a new entry only when
 * the id is positive and resolves to an item. If the new item is not visible under the current
 * categories, its own subtype becomes the new category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class CustomInfo
{
    /// <summary>
    /// Type-based lookups and removal skip entries whose hash resolves to nothing, so
    /// RemoveItemsType never removes those entries.
    /// </summary>
    private readonly List<DataItem> _lstItems;
    private AssetsManager _assetsManager;

    public int HeadId;

    public CustomInfo(AssetsManager mgr)
    {
        _assetsManager = mgr;
        _lstItems = new List<DataItem>();
    }

    /// <summary>
    /// Returns the live list rather than a copy, so entries added here skip SetItemId's resolve
    /// check and category update.
    /// </summary>
    public List<DataItem> ListItems
    {
        get
        {
            return _lstItems;
        }
    }

    public CustomizationItem.BodyTypes BodyType = CustomizationItem.BodyTypes.Normal;
    public CustomizationItem.RaceTypes RaceType = CustomizationItem.RaceTypes.Caucasian;
    public CustomizationItem.StatureType StatureType = CustomizationItem.StatureType.Normal;


    public BaseItem.ItemSubTypes PantsType = BaseItem.ItemSubTypes.PantsShort;
    public BaseItem.ItemSubTypes HeadDressType = BaseItem.ItemSubTypes.HeadSimple;

    public class DataItem
    {
        public DataItem(int hashCode)
            : this()
        {
            _hashCode = hashCode;
        }

        public DataItem(int hashCode, Color color)
            : this(hashCode)
        {
            HighlightColor = color;
        }

        private DataItem()
        {
            // Both public constructors chain here, so white is the highlight colour unless the
            // two-argument constructor overrides it.
            HighlightColor = Color.white;
        }

        public ICustomItem FindItem(AssetsManager mgr)
        {
            // A null result is not cached, so an unresolved hash is looked up again on every call.
            if (null == _cacheItem)
                _cacheItem = mgr.FindItem(_hashCode);
            return _cacheItem;
        }

        public int HashCode
        {
            get
            {
                return _hashCode;
            }
            set
            {
                _hashCode = value;
                // Clearing the cache makes the next FindItem resolve the new hash instead of
                // returning the item for the old one.
                ResetCache();
            }
        }

        void ResetCache()
        {
            _cacheItem = null;
        }

        public Color32 HighlightColor;
        int _hashCode;
        ICustomItem _cacheItem;
    }

    /// <returns>null if doesn't exist</returns>
    public ICustomItem FindItemByType(CommonBaseItem.CustomizationItemTypes type)
    {
        // Walks the entries in list order and returns the first resolved item of the requested
        // type.
        return _lstItems.Select(d => d.FindItem(_assetsManager)).FirstOrDefault(it => it != null && it.GetCustomType() == type);
    }

    public void RemoveItemsType(CommonBaseItem.CustomizationItemTypes type)
    {
        _lstItems.RemoveAll(it => it.FindItem(_assetsManager) != null && it.FindItem(_assetsManager).GetCustomType() == type);
    }

    public void SetItemId(CommonBaseItem.CustomizationItemTypes type, int id)
    {
        try
        {
            // Removal runs before the id check, so an id of zero or less clears the type without
            // adding anything.
            RemoveItemsType(type);
            if (0 >= id)
                return;

            var hashCode = CommonBaseItem.CalculateIdHashCode(type, id);
            var dataItem = new DataItem(hashCode);
            // An id whose hash does not resolve leaves the type cleared and nothing added.
            if (null == dataItem.FindItem(_assetsManager))
                return;

            _lstItems.Add(dataItem);

            var bi = dataItem.FindItem(_assetsManager) as BaseItem;
            // unset categories that are incompatible with new item
            // (e.g. remove pants for mask)
            if (bi && !bi.IsItemVisible(HeadDressType, PantsType))
            {
                // For example, a HeadMask item that is not visible under HeadSimple switches
                // HeadDressType to HeadMask, while a pants subtype is stored in PantsType.
                SetCategory(bi.ItemSubType);
            }
        }
        catch (Exception ex)
        {
            // Exceptions are logged and swallowed, so a failure after the removal can leave the
            // type with no entry.
            Debug.LogException(ex);
        }
    }

    /// <summary>
    /// None is ignored. Head subtypes set the head dress; every other subtype
    /// is taken as a pants type.
    /// </summary>
    public void SetCategory(BaseItem.ItemSubTypes itemSubTypes)
    {
        if (BaseItem.ItemSubTypes.None == itemSubTypes)
            return;

        if (itemSubTypes == BaseItem.ItemSubTypes.HeadSimple
            || itemSubTypes == BaseItem.ItemSubTypes.HeadMask)
            HeadDressType = itemSubTypes;
        else
            PantsType = itemSubTypes;
    }
}

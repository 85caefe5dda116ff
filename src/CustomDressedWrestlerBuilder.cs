/*
 * Extends the head-and-body build with the character's listed items, in two passes. The texture
 * pass collects TextureItems per body-part GameObject in zOrder order, then hands each part's
 * material and layers to TextureCombiner. The mesh pass adds each visible CustomizationItem under
 * the shared root, hides the parts it covers, copies skin material and tints it.
 * dictTextureItemsProps links collecting and combining and is emptied by Destroy, which base Build
 * calls first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

public class CustomDressedWrestlerBuilder : CustomWrestlerBuilder
{
  /// <summary>
  /// Maps an item type to the names of the body children it covers or draws on; FindBodyParts
  /// handles types that are missing here.
  /// </summary>
  private readonly Dictionary<CommonBaseItem.CustomizationItemTypes, ICollection<String> > _kDictPartNames;
  
  public CustomDressedWrestlerBuilder(GameObject skeleton, AssetsManager mgr) : 
  base(skeleton, mgr)
  {
    _kDictPartNames = new Dictionary<CommonBaseItem.CustomizationItemTypes, ICollection<String> >();
    _kDictPartNames.Add(CommonBaseItem.CustomizationItemTypes.Elbow,
      new Collection<String>{
        "ch_elbow"
      });
    _kDictPartNames.Add(CommonBaseItem.CustomizationItemTypes.Foot,
      new Collection<String>{
        "ch_foot","ch_shin"
      });
    _kDictPartNames.Add(CommonBaseItem.CustomizationItemTypes.Arms,
      new Collection<String>{
        "ch_arm"
      });
    _kDictPartNames.Add(CommonBaseItem.CustomizationItemTypes.Torso,
      new Collection<String>{
        "ch_torso"
      });
    _kDictPartNames.Add(CommonBaseItem.CustomizationItemTypes.Knees,
      new Collection<String>{
        "ch_knee"
      });
    _kDictPartNames.Add(CommonBaseItem.CustomizationItemTypes.Shorts,
      new Collection<String>{
        "ch_pelvis"
      });
    _kDictPartNames.Add(CommonBaseItem.CustomizationItemTypes.KShorts,
      new Collection<String>{
        "ch_pelvis", "ch_knee"
      });
    _kDictPartNames.Add(CommonBaseItem.CustomizationItemTypes.Trousers,
      new Collection<String>{
        "ch_pelvis", "ch_shin", "ch_knee"
      });
    _kDictPartNames.Add(CommonBaseItem.CustomizationItemTypes.TatooTorsoFront,
      new Collection<String>{
        "ch_torso"
      });
    _kDictPartNames.Add(CommonBaseItem.CustomizationItemTypes.TattoTorsoBack,
      new Collection<String>{
        "ch_torso"
      });
    _kDictPartNames.Add(CommonBaseItem.CustomizationItemTypes.TattoArm,
      new Collection<String>{
        "ch_torso", "ch_elbow"
      });

    dictTextureItemsProps = new Dictionary<GameObject, List<TextureItem> >();
  }

  public override void Build(CustomInfo info)
  {
    // Base build must run first, since texture and clothing steps look up parts under _cacheHead
    // and _cacheBody.
    base.Build(info);
    
    BuildTextureItems();
    BuildItems();
    
    // Runs after both passes, so textures loaded only for combining or masking can be released
    // once nothing references them.
    Resources.UnloadUnusedAssets();
  }

  public override void Destroy()
  {
    base.Destroy();
    // Base Build calls Destroy virtually, so this clear also runs at the start of each build and
    // drops the part entries left from the previous character.
    dictTextureItemsProps.Clear();
  }

  private void BuildItems()
  {
    try
    {
      foreach(var item in _info.ListItems)
      {
        // FindItem resolves each list entry against the asset manager. An exception thrown here
        // stops the remaining items, while BuildItem catches its own exceptions.
        BuildItem(item.FindItem(_assetsManager), item.HighlightColor);
      }
    }
    catch(Exception e)
    {
      Debug.LogException(e);
    }
  }

  void BuildItem(ICustomItem baseit, Color32 color)
  {
    try
    {
      // Only CustomizationItem and its subclasses become meshes; texture items and unresolved
      // entries return here.
      CustomizationItem it = baseit as CustomizationItem;
      if (null == it)
      {
        return;
      }
      if (!it.IsItemVisible(_info.HeadDressType, _info.PantsType))
      {
        return;
      }
      var itemPath = it.GetItemPath(_info.BodyType);
      
      GameObject gameObject = CombineMesh(itemPath, false, it);
      gameObject.transform.parent = _root;

      IList<GameObject> partsList = FindBodyParts(it.GetCustomType());
      foreach(GameObject go in partsList)
      {
        // Covered body parts are hidden unless noHideBody is set. ApplySourceMaterial can still
        // read their material afterwards because it also searches inactive children.
        go.SetActive( it.noHideBody );
        ApplySourceMaterial(gameObject, go);
      }
      ApplyItemColor(gameObject, color, it);
    }
    catch(Exception e)
    {
      Debug.LogException(e);
    }
  }
  
  void ApplyItemColor(GameObject go, Color32 color32, BaseItem it)
  {
    try
    {
      // An exact white colour means no tint, so the mask and colour are left as loaded.
      if (Color.white == color32)
      {
        return;
      }
      
      // A missing mask is logged but does not stop the method; the loop below then sets a null
      // mask texture.
      Texture2D tex = Resources.Load<Texture2D>( it.MaskTexture );
      if (null == tex)
      {
        Debug.LogError( String.Format("Texture {0} is not loaded, applies empty texture! Item: {1}", it.MaskTexture, it.name));
      }
      
      SkinnedMeshRenderer[] rens = go.GetComponentsInChildren<SkinnedMeshRenderer>(true);
      foreach(var ren in rens)
      {
        // apply mask texture to ALL materials in item
        foreach(var mat in ren.materials)
        {
          // sanity checks
          if (null == mat) continue;
          // Only materials using this shader get _Color and _MaskTex written; all other materials
          // keep their own settings.
          if (mat.shader.name != "Custom/BumpSpecRimMaskColor")
          {
            continue;
          }
          // apply material color and mask
          mat.SetColor( "_Color", color32 );
          mat.SetTexture( "_MaskTex", tex );
        }
      }
    }
    catch(Exception e)
    {
      Debug.LogException(e);
    }
  }
		
  private void BuildTextureItems()
  {
    try
    {
      foreach(var item in _info.ListItems)
      {
        BuildTextureItem(item.FindItem(_assetsManager));
      }
      // Combining waits until every item has been collected, so each part receives all of its
      // layers at once and in zOrder order.
      RenderTextures2ItemsMaterials();
    }
    catch(Exception e)
    {
      Debug.LogException(e);
    }
  }
		
  /// <summary>
  /// For each body-part GameObject, the texture items drawn on it, kept sorted by ascending zOrder.
  /// </summary>
  private Dictionary<GameObject, List<TextureItem> > dictTextureItemsProps;
		
  private void RenderTextures2ItemsMaterials()
  {
    foreach(var pair in dictTextureItemsProps)
    {
      var material = pair.Key.GetComponent<Renderer>().material;
      var textureProperties = new List<RenderTextureCombiner.MulTexProperty>();
      foreach(var titem in pair.Value)
      {
        var diftext = Resources.Load<Texture2D>(titem.diftexture);
        Texture2D bump = null;
        if (titem.specular != String.Empty)
          bump = Resources.Load<Texture2D>(titem.specular);
        
        textureProperties.Add(new RenderTextureCombiner.MulTexProperty
        { name = titem.name, tex= diftext, bump = bump });
      }
      new TextureCombiner(material, textureProperties).Apply();
    }
  }

  private void BuildTextureItem(ICustomItem baseit)
  {
    try
    {
      TextureItem it = baseit as TextureItem;
      if (null == it)
      {
        return;
      }
      IList<GameObject> partsList = FindBodyParts(it.GetCustomType());
      if (null == partsList)
      {
        return;
      }
      foreach (GameObject go in partsList)
      {
        BodyPartTextureCombine(go, it);
      }
    }
    catch(Exception e)
    {
      Debug.LogException(e);
    }
  }
  
  void BodyPartTextureCombine(GameObject go, TextureItem it)
  {
    if (!dictTextureItemsProps.ContainsKey(go))
    {
      dictTextureItemsProps.Add(go, new List<TextureItem>() );
    }
    dictTextureItemsProps[go].Add(it);
    // Sorting after every add keeps each list ordered: layers added with zOrder 2 and then 1 end
    // up as [1, 2]. List.Sort is not stable, so layers with equal zOrder may swap places.
    dictTextureItemsProps[go].Sort( (i1, i2) => i1.zOrder.CompareTo(i2.zOrder));
  }
  
  void ApplySourceMaterial(GameObject targetGo, GameObject sourceGo)
  {
    try
    {
      if ((null == targetGo) || (null == sourceGo))
      {
        return;
      }

      // includeInactive matters here, because BuildItem has already deactivated the body part
      // before calling this method.
      var sourceRen = sourceGo.GetComponentsInChildren<SkinnedMeshRenderer>(true);
      if (sourceRen == null)
      {
        return;
      }
			
      var targetRen = targetGo.GetComponentsInChildren<SkinnedMeshRenderer>(true);
      if (targetRen == null)
      {
        return;
      }
			
      foreach(var ren in targetRen)
      {
        if (null == ren)
        {
          continue;
        }
        var newmat = new List<Material>();
        foreach(var mat in ren.materials)
        {
          // Each material whose name contains Zero_skin is replaced by the material of the source
          // part's last renderer, so skin on the item matches the body; all other materials are
          // kept.
          if ((mat != null) && mat.name.Contains("Zero_skin"))
          {
            newmat.Add(sourceRen.Last().material);
          }
          else
          {
            newmat.Add(mat);
          }
        }
        // The materials must be assigned back as a whole array, because the array returned by
        // ren.materials is a copy.
        ren.materials = newmat.ToArray();
      }
    }
    catch(Exception e)
    {
      Debug.LogException(e);
    }
  }
  
  public IList<GameObject> FindBodyParts(CommonBaseItem.CustomizationItemTypes type)
  {
    try
    {
      List<GameObject> objects = new List<GameObject>();
      
      ICollection<String> partslist;
      // Types listed in the table are looked up on the body by child name; other types are handled
      // as special cases on the head.
      if (!_kDictPartNames.TryGetValue(type, out partslist))
      {
        if ((type == CommonBaseItem.CustomizationItemTypes.Mask) || (type == CommonBaseItem.CustomizationItemTypes.Head))
        {
          objects.Add( _cacheHead.gameObject );
          return objects;
        }
        else
          if ((type == CommonBaseItem.CustomizationItemTypes.TatooHead) || (type == CommonBaseItem.CustomizationItemTypes.TattoFace) || (type == CommonBaseItem.CustomizationItemTypes.Beard) || (type == CommonBaseItem.CustomizationItemTypes.Haircut))
        {
          // Head tattoos, face tattoos, beards and haircuts target the first renderer under the
          // head whose name contains ch_head; if none matches, the list stays empty.
          var targetBody = _cacheHead.transform.GetComponentsInChildren<SkinnedMeshRenderer>();
          foreach(var t in targetBody)
          {
            if (t.gameObject.name.Contains("ch_head"))
            {
              objects.Add( t.gameObject );
              return objects;
            }
          }
        }
        // Any other unmapped type yields an empty list, so nothing is hidden or textured.
        return objects;
      }
      
      foreach(string bodypart in partslist)
      {
        // Names not found under the body are skipped, so Trousers, for example, may resolve to
        // fewer than three parts.
        Transform t = MeshUtil.FindChildByName(bodypart, _cacheBody.transform);
        if (null != t)
        {
          objects.Add(t.gameObject);
        }
      }
      
      return objects;
    }
    catch(Exception e)
    {
      Debug.LogException(e);
      return null;
    }
  }
}

/*
 * Builds the base character under the skeleton. It clears earlier output, creates a RootItems
 * container, and instantiates the head and a matching body inside it. It then scales height by
 * stature. Later steps in subclasses rely on _root, _cacheHead, _cacheBody and _info being set
 * here.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CustomWrestlerBuilder : WrestlerBuilder
{
  protected AssetsManager _assetsManager;

  protected Transform _cacheHead;
  protected Transform _cacheBody;

  protected Transform _root;

  protected CustomInfo _info;

  const String kRootName = "RootItems";
 
  readonly Dictionary<CustomizationItem.StatureType, Single> _dictStatureRatios;
  
  public CustomWrestlerBuilder(GameObject skeleton, AssetsManager mgr) : 
  base(skeleton)
  {
    _dictStatureRatios = new Dictionary<CustomizationItem.StatureType, Single>();
    _dictStatureRatios.Add(CustomizationItem.StatureType.Small, 0.9f);
    _dictStatureRatios.Add(CustomizationItem.StatureType.Normal, 1.0f);
    _dictStatureRatios.Add(CustomizationItem.StatureType.Tall, 1.1f);
    _assetsManager = mgr;
  }

  public override void Destroy()
  {
    Transform[] transforms = _skeleton.GetComponentsInChildren<Transform>();
    foreach(var t in transforms)
    {
      if (t.name.Equals(kRootName))
      {
        GameObject go = t.gameObject;
        // Deactivating the object first hides it immediately, since GameObject.Destroy only takes
        // effect later in the frame.
        go.SetActive(false);
        GameObject.Destroy(go);
      }
    }
  }

  public override void Build(CustomInfo info)
  {
    try
    {
      _info = info;

      // Destroy is virtual, so any subclass override also runs here before the new root is
      // created.
      Destroy();

      _root = new GameObject(kRootName).transform;
      _root.parent = _skeleton.transform;

      CustomizationItem head = _assetsManager.FindHead( _info.HeadId );
      if (null == head)
      {
        Debug.LogError( String.Format("BuildWrestler: Head item is not found. race:{0}, type:{1}", _info.RaceType, _info.BodyType) );
        return;
      }
      _cacheHead = CombineMesh( head.Widget3D, false, head ).transform;
      _cacheHead.parent = _root;

      // The body is matched on the head's race rather than _info.RaceType, together with the
      // requested body type.
      CustomizationItem body = _assetsManager.FindBody(head.raceType, _info.BodyType);
      if (null == body)
      {
        Debug.LogWarning( String.Format("inBodyParts: Body item is not found. race:{0}, type:{1}", _info.RaceType, _info.BodyType) );
        return;
      }
      _cacheBody = CombineMesh( body.Widget3D, false, body ).transform;
      _cacheBody.parent = _root;
      
      // Small, Normal and Tall map to 0.9, 1.0 and 1.1. A value outside this table throws
      // KeyNotFoundException, which the catch logs.
      var ratio = _dictStatureRatios[_info.StatureType];
      ChangeCharacterHeight( ratio );

    }
    catch(Exception e)
    {
      Debug.LogException(e);
    }
  }
}

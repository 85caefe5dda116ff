/*
 * Base for builders that put a wrestler together on a skeleton GameObject; subclasses supply Build
 * and Destroy. CombineMesh loads a prefab from Resources and instantiates it. For every skinned
 * mesh renderer in it, the method creates a new renderer under a fresh child of the skeleton and
 * rebinds its bones by name through a cache of the skeleton's transforms. It then applies the
 * item's blend shape weights and destroys the temporary instance. ChangeCharacterHeight rescales
 * the leg and arm bones and moves the joint root to match. Failures are logged and give null or no
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

public abstract class WrestlerBuilder : IWrestlerBuilder
{
    protected readonly GameObject _skeleton;

    protected WrestlerBuilder(GameObject skeleton)
    {
        _skeleton = skeleton;
    }

    #region skeleton

    /// <summary>
    /// Filled on first access only, so transforms added to the skeleton later are not found.
    /// </summary>
    private IDictionary<string, Transform> _cacheBones;

    private IDictionary<string, Transform> CacheBones
    {
        get
        {
            if (null == _cacheBones)
            {
                _cacheBones = new Dictionary<string, Transform>();
                var arr = _skeleton.GetComponentsInChildren<Transform>();
                foreach (var bone in arr)
                {
                    try
                    {
                        // A duplicate name makes Add throw: the first transform keeps the name,
                        // and the error is logged.
                        _cacheBones.Add(new KeyValuePair<string, Transform>(bone.name, bone));
                    }
                    catch (Exception ex)
                    {
                        Debug.LogError(string.Format("Transform with name {0} has duplicate at dictionary", bone.name));
                        Debug.LogException(ex);
                    }
                }
            }
            return _cacheBones;
        }
    }

    private Transform FindBone(string name)
    {
        try
        {
            Transform t;
            // A missing name gives null rather than an exception.
            CacheBones.TryGetValue(name, out t);
            return t;
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return null;
        }
    }

    private SkinnedMeshRenderer ProcessSkinnedMeshRenderer(GameObject parent, SkinnedMeshRenderer smr)
    {
        try
        {
            var go = new GameObject(smr.gameObject.name);
            go.transform.parent = parent.transform;
            go.layer = 11;


            var smrNew = go.AddComponent<SkinnedMeshRenderer>();
            // Bones are matched by name, so a source bone with no same-named skeleton bone becomes
            // a null slot in the array.
            smrNew.bones = smr.bones.Select(bone => FindBone(bone.name)).ToArray();

            smrNew.useLightProbes = smr.useLightProbes;
            smrNew.sharedMesh = smr.sharedMesh;
            smrNew.materials = smr.materials;

            // The root bone is also looked up by name in the skeleton, not taken from the source
            // instance.
            smrNew.rootBone = FindBone(smr.rootBone.transform.name);
            return smrNew;
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return null;
        }
    }

    private void ApplyBlendWeight(CustomizationItem it, SkinnedMeshRenderer smr)
    {
        if (null == it)
            return;
        if (null == it.blendShapeWeight)
            return;
        try
        {
            // Weights are applied by index, and any beyond the mesh's blend shape count are
            // ignored; with 5 weights and 3 shapes, only indices 0 to 2 are set.
            for (int i = 0; i < it.blendShapeWeight.Count(); i++)
            {
                if (smr.sharedMesh.blendShapeCount <= i)
                    break;
                smr.SetBlendShapeWeight(i, it.blendShapeWeight[i]);
            }
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }

    protected GameObject CombineMesh(string fbxName, bool superstar, CustomizationItem item)
    {
        try
        {
            // fbxName is the Resources path and also the name of the new container object under
            // the skeleton.
            var mesh = Resources.Load(fbxName);
            if (null == mesh)
            {
                Debug.LogError(string.Format("MeshUtil.CombineMesh:{0} is not found.", fbxName));
                return null;
            }

            var go = (GameObject)UnityEngine.Object.Instantiate(mesh);


            var smrs = go.GetComponentsInChildren<SkinnedMeshRenderer>(true);

            var goNew = new GameObject(fbxName)
            {
                transform =
                {
                    parent = _skeleton.transform
                }
            };

            foreach (var smr in smrs)
            {
                var smrNew = ProcessSkinnedMeshRenderer(goNew, smr);
                ApplyBlendWeight(item, smrNew);
            }
            // The instance was only needed as a source for the copied renderers, so it is
            // destroyed once they exist.
            UnityEngine.Object.Destroy(go);

            return goNew;
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return null;
        }
    }


    private const string kRightUpLeg = "C_RightUpLeg";
    private const string kLeftUpLeg = "C_LeftUpLeg";

    private const string kRightArm = "C_RightArm";
    private const string kLeftArm = "C_LeftArm";

    private const string kHead = "C_Head";
    private const string kJoints = "C_Joints";
    private const float KSkeletonHalfHeight = 0.9f;

    protected void ChangeCharacterHeight(float heightRatio)
    {
        try
        {
            var rightUpLeg = FindBone(kRightUpLeg);
            var leftUpLeg = FindBone(kLeftUpLeg);

            var rightArm = FindBone(kRightArm);
            var leftArm = FindBone(kLeftArm);
            // The previous ratio is read back from the right upper leg's Y scale, which this
            // method sets, so the joint shift is relative to the last call.
            float scaleLast = rightUpLeg.localScale.y;

            // Going from 1.0 to 1.1 gives 0.9 × 0.1 = 0.09 upward; repeating the call with 1.1
            // gives 0, so the shift does not build up.
            var diff = KSkeletonHalfHeight * (heightRatio - scaleLast);
         
         
            FindBone(kJoints).transform.localPosition += new Vector3(0f, diff, 0f);

            // body
            rightUpLeg.localScale = new Vector3(1f, heightRatio, 1f);
            // Legs stretch along Y only.
            leftUpLeg.localScale = new Vector3(1f, heightRatio, 1f);

            // arm
            rightArm.localScale = new Vector3(heightRatio, 1f, heightRatio);
            // Arms scale on X and Z with Y left at 1.
            leftArm.localScale = new Vector3(heightRatio, 1f, heightRatio);
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
        }
    }



    #endregion


    /// <summary>
    /// Subclasses decide how a CustomInfo becomes a built wrestler, using the protected helpers
    /// above.
    /// </summary>
    public abstract void Build(CustomInfo info);
    public abstract void Destroy();
}

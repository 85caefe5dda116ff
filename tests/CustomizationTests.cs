/*
 * Checks the costume catalogue, the per-type choice of items and both wrestler builds against
 * assets placed fresh under Program.Folder before each test. Each test gets a new AssetsManager
 * over that folder, and tests that place extra assets build another manager so the new files are
 * picked up. The catalogue feeds CustomInfo, and both are handed to a builder that hangs meshes
 * under a "RootItems" node of a skeleton and scales its bones. Tests run one at a time because
 * they share the global GameObject list, the placed folder and the redirected console.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Body = CustomizationItem.BodyTypes;
using ItemTypes = CommonBaseItem.CustomizationItemTypes;
using Race = CustomizationItem.RaceTypes;
using Stature = CustomizationItem.StatureType;
using SubTypes = BaseItem.ItemSubTypes;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The catalogue, the choice and both builds on the example's placeholder assets.</summary>
public class CustomizationTests
{
    readonly AssetsManager assets;

    public CustomizationTests()
    {
        // Empties the global object list so skeletons from earlier tests cannot be matched by name
        // searches.
        GameObject.DestroyAll();
        Program.PlaceAssets();
        assets = new AssetsManager(Program.Folder);
    }

    /// <summary>
    /// Returns null when no child has the name, which the checks after Destroy and after hiding the
    /// shorts rely on.
    /// </summary>
    static Transform Find(GameObject root, string name) => MeshUtil.FindChildByName(name, root.transform);

    /// <summary>
    /// Captures everything the action writes to the console. The finally block puts the old writer
    /// back even when an assertion inside the action throws, so later output is not lost.
    /// </summary>
    static string Log(Action action)
    {
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    [Fact]
    public void CatalogueFindsWhatIsPlacedUnderTheFolder()
    {
        Assert.Equal(Race.Afro, assets.FindHead(2).raceType);
        // Only heads 1 and 2 are placed, so id 3 gives null instead of throwing.
        Assert.Null(assets.FindHead(3));
        Assert.Equal("body_Afro_Slim", assets.FindBody(Race.Afro, Body.Slim).name);
        Assert.Equal(2, assets.FindItems(ItemTypes.Head).Count);
        var shorts = assets.FindItem(ItemTypes.Shorts, 1);
        // The hash lookup returns the very instance the type-and-id lookup found.
        Assert.Same(shorts, assets.FindItem(shorts.GetIdHashCode()));
    }

    [Fact]
    public void CatalogueHashMixesRaceAndBody_FirstBodyWins_PathFollowsBodyType()
    {
        var body = assets.FindBody(Race.Afro, Body.Normal);
        // The expected hash works out to 2 + 100 + 10000 * 18 = 180102.
        Assert.Equal(2 + 1 * 100 + 10000 * (2 + 16), body.GetIdHashCode());
        // A plain type-and-id hash for a body does not match, because body hashes also carry race
        // and body type.
        Assert.Null(assets.FindItem(CommonBaseItem.CalculateIdHashCode(ItemTypes.Body, 1)));
        // Places a second Afro Normal body with a different id. The fresh manager still returns
        // the body it already had.
        Program.Item<CustomizationItem>("body_Afro_Normal_2", new { ItemID = 2, CustomizationItemType = ItemTypes.Body, raceType = Race.Afro, bodyType = Body.Normal });
        Assert.Same(body, new AssetsManager(Program.Folder).FindBody(Race.Afro, Body.Normal));
        // A missing pair returns null and writes the message to the console.
        Assert.Contains("Don't find body", Log(() => Assert.Null(assets.FindBody(Race.Asian, Body.Normal))));

        var shorts = (CustomizationItem)assets.FindItem(ItemTypes.Shorts, 1);
        Assert.Equal("Meshes/shorts_Fat", shorts.GetItemPath(Body.Fat));
        Assert.Equal("Meshes/shorts_Slim", shorts.GetItemPath(Body.Slim));
        // A body type of None picks the Normal mesh.
        Assert.Equal("Meshes/shorts_Normal", shorts.GetItemPath(Body.None));
    }

    [Fact]
    public void ChoiceKeepsOneItemATypeClearsAndSkipsUnknownIds()
    {
        var info = new CustomInfo(assets);
        info.SetItemId(ItemTypes.TatooTorsoFront, 1);
        info.SetItemId(ItemTypes.TattoTorsoBack, 1);
        // Choosing a type again replaces its entry, so three calls leave two entries.
        info.SetItemId(ItemTypes.TatooTorsoFront, 1);
        Assert.Equal(2, info.ListItems.Count);
        Assert.Equal("tattoo_front", ((CommonBaseItem)info.FindItemByType(ItemTypes.TatooTorsoFront)).name);

        info.SetItemId(ItemTypes.TatooTorsoFront, 0);
        // An id that is not in the catalogue removes the type's existing entry and adds nothing,
        // which empties the list.
        info.SetItemId(ItemTypes.TattoTorsoBack, 7);
        Assert.Empty(info.ListItems);
        info.SetItemId(ItemTypes.Shorts, 1);
        info.RemoveItemsType(ItemTypes.Shorts);
        Assert.Null(info.FindItemByType(ItemTypes.Shorts));
    }

    [Fact]
    public void ChoiceOfAnItemHiddenByTheCategorySwitchesIt()
    {
        // The mask is placed after the manager was built, so only the new manager below sees it.
        var mask = Program.Item<BaseItem>("mask", new { ItemID = 1, CustomizationItemType = ItemTypes.Mask, ItemSubType = SubTypes.HeadMask });
        var info = new CustomInfo(new AssetsManager(Program.Folder));
        // The default categories hide a head mask.
        Assert.False(mask.IsItemVisible(info.HeadDressType, info.PantsType));
        // Choosing a hidden item switches the head-dress category to the item's subtype.
        info.SetItemId(ItemTypes.Mask, 1);
        Assert.Equal((SubTypes.HeadMask, SubTypes.PantsShort), (info.HeadDressType, info.PantsType));
        Assert.True(mask.IsItemVisible(info.HeadDressType, info.PantsType));
        // None changes neither category. PantsLong replaces only the pants category.
        info.SetCategory(SubTypes.None);
        info.SetCategory(SubTypes.PantsLong);
        Assert.Equal((SubTypes.HeadMask, SubTypes.PantsLong), (info.HeadDressType, info.PantsType));
    }

    [Fact]
    public void BareBuildRebindsHeadAndBodyAndScalesForStature()
    {
        var skeleton = Program.Skeleton("Wrestler");
        var builder = new CustomWrestlerBuilder(skeleton, assets);
        var info = new CustomInfo(assets) { HeadId = 2, BodyType = Body.Slim, StatureType = Stature.Tall };
        builder.Build(info);
        // The second build replaces the first, so there is still just one RootItems node.
        builder.Build(info);
        var root = Assert.Single(skeleton.GetComponentsInChildren<Transform>(), t => t.name == "RootItems");
        Assert.Equal(new[] { "Meshes/head_Afro", "Meshes/body_Afro_Slim" }, new[] { root.GetChild(0).name, root.GetChild(1).name });
        // The torso's first bone is the skeleton's own C_Head, so the skinned meshes are rebound
        // by name to the skeleton's bones.
        Assert.Same(Find(skeleton, "C_Head"), Find(skeleton, "ch_torso").GetComponent<SkinnedMeshRenderer>().bones[0]);
        Assert.Equal(1.1f, Find(skeleton, "C_LeftUpLeg").localScale.y);
        Assert.Equal(1.1f, Find(skeleton, "C_RightArm").localScale.x);
        // Tall sets the scales to 1.1 and lifts C_Joints by 0.09. Small, below, gives 0.9 and
        // -0.09. Positions are compared to 5 decimals.
        Assert.Equal(0.09f, Find(skeleton, "C_Joints").localPosition.y, 5);

        info.StatureType = Stature.Small;
        builder.Build(info);
        Assert.Equal(0.9f, Find(skeleton, "C_RightUpLeg").localScale.y);
        Assert.Equal(-0.09f, Find(skeleton, "C_Joints").localPosition.y, 5);
        builder.Destroy();
        // Destroy removes the whole RootItems node.
        Assert.Null(Find(skeleton, "RootItems"));
    }

    [Fact]
    public void BareBuildLogsAMissingHeadOrBody()
    {
        var skeleton = Program.Skeleton("Wrestler");
        var builder = new CustomWrestlerBuilder(skeleton, assets);
        Assert.Contains("Head item is not found", Log(() => builder.Build(new CustomInfo(assets) { HeadId = 9 })));
        Assert.Contains("Body item is not found", Log(() => builder.Build(new CustomInfo(assets) { HeadId = 1, BodyType = Body.None, StatureType = Stature.Tall })));
        // Only the head from the second build is left, under an object named after its mesh path.
        Assert.Equal("Meshes/head_Caucasian", Assert.Single(skeleton.GetComponentsInChildren<Renderer>()).transform.parent.name);
        // Tall was requested, but the legs keep scale 1 when the body is missing.
        Assert.Equal(1f, Find(skeleton, "C_RightUpLeg").localScale.y);
    }

    [Fact]
    public void DressedBuildCombinesTattoosByZOrderAndDressesTheBodyType()
    {
        var skeleton = Program.DressWrestler(Stature.Normal, Body.Fat);
        // The front tattoo (zOrder 2) lies over the back one (zOrder 1), though it was chosen first.
        var torso = (Texture2D)Find(skeleton, "ch_torso").GetComponent<Renderer>().material.mainTexture;
        Assert.All(torso.GetPixels(), c => Assert.Equal(Color.red, c));
        Assert.NotNull(Find(skeleton, "Meshes/shorts_Fat"));
        // The shorts hide the pelvis part of the body mesh but leave the torso shown.
        Assert.False(Find(skeleton, "ch_pelvis").gameObject.activeSelf);
        Assert.True(Find(skeleton, "ch_torso").gameObject.activeSelf);
        var slots = Find(skeleton, "shorts").GetComponent<Renderer>().materials;
        // Slot 0 takes the skin material of the hidden part, and slot 1 carries the cloth tint and
        // its mask.
        Assert.Equal("skin_ch_pelvis", slots[0].name);
        Assert.Equal((Color)(Color32)Program.Highlight, slots[1].GetColor("_Color"));
        Assert.Same(Resources.Load("Textures/shorts_mask"), slots[1].GetTexture("_MaskTex"));
    }

    [Fact]
    public void DressedBuildKeepsBodyForNoHideBody_LeavesWhiteUntinted_SkipsHiddenItems()
    {
        var shorts = (CustomizationItem)assets.FindItem(ItemTypes.Shorts, 1);
        shorts.noHideBody = true;
        var info = new CustomInfo(assets) { HeadId = 1 };
        // Adds the entry directly, without going through SetItemId.
        info.ListItems.Add(new CustomInfo.DataItem(shorts.GetIdHashCode()));
        var skeleton = Program.Skeleton("Wrestler");
        var builder = new CustomDressedWrestlerBuilder(skeleton, assets);
        builder.Build(info);
        Assert.True(Find(skeleton, "ch_pelvis").gameObject.activeSelf);
        var cloth = Find(skeleton, "shorts").GetComponent<Renderer>().materials[1];
        // With no tint chosen, the cloth colour stays at its default and no mask texture is set.
        Assert.Equal(default(Color), cloth.GetColor("_Color"));
        Assert.Null(cloth.GetTexture("_MaskTex"));

        info.PantsType = SubTypes.PantsLong;
        // Long pants make the shorts invisible, so this rebuild leaves them out.
        builder.Build(info);
        Assert.Null(Find(skeleton, "shorts"));
    }
}

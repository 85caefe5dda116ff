// The start: does the engine's part and no more (places what the game's Resources folder and its
// scenes would hold, runs frames, presses buttons), then lets the scripts do their work.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ItemTypes = CommonBaseItem.CustomizationItemTypes;

/// <summary>
/// Two paths run through this class: "wrestler" fills Resources and dresses one skeleton, and
/// "fight" lays out a scene and drives it word by word. Frames calls Update on the objects in the
/// shared updated list.
/// </summary>
public static class Program
{
    /// <summary>
    /// Item places every asset under Folder + "/" + name, and DressWrestler hands the same folder
    /// name to AssetsManager.
    /// </summary>
    public const string Folder = "Customization";
    /// <summary>
    /// The shorts' cloth material uses this shader name, and PrintTree prints a tint only for
    /// materials whose shader name equals it.
    /// </summary>
    public const string MaskShader = "Custom/BumpSpecRimMaskColor";
    /// <summary>
    /// One frame is 0.03125 s. Frames runs seconds / Frame frames, so Frame gives 1 frame, 0.5 s
    /// gives 16 and 12 s gives 384.
    /// </summary>
    public const float Frame = 1f / 32f;
    /// <summary>
    /// The tint given with the shorts entry in DressWrestler.
    /// </summary>
    public static readonly Color Highlight = new Color(0.8f, 0.1f, 0.1f);

    /// <summary>
    /// Skeleton creates these bones in this order, both for the wrestler and for every prefab, so
    /// prefab bones and wrestler bones share names and order.
    /// </summary>
    static readonly string[] Bones = { "C_Head", "C_RightUpLeg", "C_LeftUpLeg", "C_RightArm", "C_LeftArm" };
    /// <summary>
    /// Each body prefab gets one renderer per name here. PrintWrestler reads the texture of
    /// ch_torso.
    /// </summary>
    static readonly string[] BodyParts = { "ch_torso", "ch_arm", "ch_elbow", "ch_pelvis", "ch_knee", "ch_shin", "ch_foot" };
    /// <summary>
    /// One body prefab per race and type, and one shorts prefab per type.
    /// </summary>
    static readonly CustomizationItem.BodyTypes[] BodyTypes =
        { CustomizationItem.BodyTypes.Normal, CustomizationItem.BodyTypes.Fat, CustomizationItem.BodyTypes.Slim };

    public static int Main(string[] args)
    {
        // Takes one to three arguments, and a missing stature or body defaults to "Normal", so
        // "wrestler Tall" means Tall and Normal. Enum.TryParse is case-sensitive here, so "tall"
        // fails and falls through to the usage text.
        if (args.Length >= 1 && args.Length <= 3 && args[0] == "wrestler"
            && Enum.TryParse(args.ElementAtOrDefault(1) ?? "Normal", out CustomizationItem.StatureType stature)
            && Enum.TryParse(args.ElementAtOrDefault(2) ?? "Normal", out CustomizationItem.BodyTypes body))
        {
            PrintWrestler(DressWrestler(stature, body));
            return 0;
        }
        // Every word after "fight" goes to Fight. With no words, Fight only lays out the scene and
        // returns 0.
        if (args.Length >= 1 && args[0] == "fight")
            return Fight(args.Skip(1));
        Console.WriteLine("usage: wrestler [Small|Normal|Tall] [Normal|Fat|Slim]\n       fight WORD...");
        // Any other command line is an error.
        return 1;
    }

    #region the fighter customization

    /// <summary>The skeleton that items are bound to: C_Joints holding the bones.</summary>
    public static GameObject Skeleton(string name)
    {
        // C_Joints is the first child of the root. Prefab relies on this by taking GetChild(0), so
        // nothing may be parented to the root before it.
        var skeleton = new GameObject(name);
        var joints = new GameObject("C_Joints").transform;
        joints.parent = skeleton.transform;
        foreach (var bone in Bones)
            new GameObject(bone).transform.parent = joints;
        return skeleton;
    }

    static Texture2D Texture(string name, Color color)
    {
        // A 4×4 texture. SetPixels below needs exactly width × height = 16 colours.
        var texture = new Texture2D(4, 4) { name = name };
        texture.SetPixels(Enumerable.Repeat(color, 16).ToArray());
        texture.Apply();
        return texture;
    }

    /// <summary>
    /// Looks the shader up by name. The texture may be null, as for the shorts' Zero_skin material.
    /// </summary>
    static Material Material(string name, string shader, Texture texture) =>
        new Material(Shader.Find(shader)) { name = name, mainTexture = texture };

    /// <summary>A mesh prefab: a skinned renderer a part, bound to the prefab's own bones.</summary>
    static void Prefab(string path, IEnumerable<(string part, Material[] materials)> parts)
    {
        var prefab = Skeleton(path);
        // C_Joints, as Skeleton always adds it first.
        var joints = prefab.transform.GetChild(0);
        foreach (var (part, materials) in parts)
        {
            var renderer = new GameObject(part).AddComponent<SkinnedMeshRenderer>();
            renderer.transform.parent = prefab.transform;
            // Each renderer is bound to all five bones of the prefab's own C_Joints, in Bones
            // order.
            renderer.bones = Enumerable.Range(0, joints.childCount).Select(joints.GetChild).ToArray();
            renderer.rootBone = joints;
            // An empty mesh named after the part.
            renderer.sharedMesh = new Mesh { name = part };
            // Order matters: the shorts get Zero_skin first and the tinted cloth second.
            renderer.materials = materials;
        }
        // Placing the prefab takes its whole hierarchy out of the scene, so GameObject.Find never
        // returns it.
        Resources.Place(path, prefab);
    }

    /// <summary>An item asset, filled from its fields as the engine fills it from its file.</summary>
    public static T Item<T>(string name, object fields) where T : ScriptableObject
    {
        var item = ScriptableObject.CreateInstance<T>();
        item.name = name;
        // The anonymous object becomes JSON with its property names as written. Enums become their
        // numbers and are read back into the field's enum type. A name that matches no public or
        // [SerializeField] field is skipped silently.
        JsonUtility.FromJsonOverwrite(JsonSerializer.Serialize(fields), item);
        // The key is Folder/name, and a second item with the same name replaces the first.
        Resources.Place(Folder + "/" + name, item);
        return item;
    }

    /// <summary>Blank placeholders for the game's assets: heads and bodies of two races, shorts, two torso tattoos.</summary>
    public static void PlaceAssets()
    {
        var races = new[] { CustomizationItem.RaceTypes.Caucasian, CustomizationItem.RaceTypes.Afro };
        // Paired with races by index: skins[0] for Caucasian, skins[1] for Afro.
        var skins = new[] { new Color(0.9f, 0.75f, 0.65f), new Color(0.45f, 0.3f, 0.2f) };
        for (int r = 0; r < races.Length; r++)
        {
            var race = races[r];
            Prefab("Meshes/head_" + race, new[] { ("ch_head", new[] { Material("skin_head", "Standard", Texture("skin", skins[r])) }) });
            // The head ItemIDs are r + 1, so Caucasian gets 1 and Afro gets 2. HeadId = 1 in
            // DressWrestler equals the Caucasian head's ItemID.
            Item<CustomizationItem>("head_" + race, new { ItemID = r + 1, CustomizationItemType = ItemTypes.Head, raceType = race, Widget3D = "Meshes/head_" + race });
            foreach (var body in BodyTypes)
            {
                var path = $"Meshes/body_{race}_{body}";
                // Each part gets its own material with its own new skin texture, so changing one
                // part's texture leaves the others alone.
                Prefab(path, BodyParts.Select(part => (part, new[] { Material("skin_" + part, "Standard", Texture("skin", skins[r])) })));
                // All six bodies share ItemID 1 and differ only in raceType and bodyType.
                Item<CustomizationItem>($"body_{race}_{body}", new { ItemID = 1, CustomizationItemType = ItemTypes.Body, raceType = race, bodyType = body, Widget3D = path });
            }
        }
        // One shorts prefab per body type, each with an untextured Zero_skin material and a white
        // cloth material on MaskShader.
        foreach (var body in BodyTypes)
            Prefab("Meshes/shorts_" + body, new[] { ("shorts", new[]
            {
                Material("Zero_skin", "Standard", null),
                Material("shorts_cloth", MaskShader, Texture("cloth", Color.white)),
            }) });
        Resources.Place("Textures/shorts_mask", Texture("shorts_mask", Color.white));
        // One shorts item names all three prefabs: Widget3D for Normal, Widget3dFat and
        // Widget3dSlim for the others.
        Item<CustomizationItemSize>("shorts", new
        {
            ItemID = 1, CustomizationItemType = ItemTypes.Shorts, ItemSubType = BaseItem.ItemSubTypes.PantsShort, MaskTexture = "Textures/shorts_mask",
            Widget3D = "Meshes/shorts_Normal", Widget3dFat = "Meshes/shorts_Fat", Widget3dSlim = "Meshes/shorts_Slim",
        });
        Resources.Place("Textures/tattoo_red", Texture("tattoo_red", Color.red));
        Resources.Place("Textures/tattoo_blue", Texture("tattoo_blue", new Color(0f, 0f, 1f)));
        // The front tattoo has zOrder 2 and the back tattoo zOrder 1.
        Item<TextureItem>("tattoo_front", new { ItemID = 1, CustomizationItemType = ItemTypes.TatooTorsoFront, zOrder = 2, diftexture = "Textures/tattoo_red", specular = "" });
        Item<TextureItem>("tattoo_back", new { ItemID = 1, CustomizationItemType = ItemTypes.TattoTorsoBack, zOrder = 1, diftexture = "Textures/tattoo_blue", specular = "" });
    }

    /// <summary>What the game does: the catalogue, the choice, then the dressed build on a skeleton.</summary>
    public static GameObject DressWrestler(CustomizationItem.StatureType stature, CustomizationItem.BodyTypes body)
    {
        // Runs on every call. A second call replaces the Resources entries under the same keys.
        PlaceAssets();
        var skeleton = Skeleton("Wrestler");
        // Built only after PlaceAssets, so the entries under Folder already exist when the folder
        // is handed over.
        var assets = new AssetsManager(Folder);
        var info = new CustomInfo(assets) { HeadId = 1, BodyType = body, StatureType = stature };
        info.SetItemId(ItemTypes.TatooTorsoFront, 1);
        info.SetItemId(ItemTypes.TattoTorsoBack, 1);
        // The shorts go in by the hash code of the catalogue item with ItemID 1, together with the
        // Highlight tint.
        info.ListItems.Add(new CustomInfo.DataItem(assets.FindItem(ItemTypes.Shorts, 1).GetIdHashCode(), Highlight));
        // Dresses the bare skeleton made above, which is then returned to the caller.
        new CustomDressedWrestlerBuilder(skeleton, assets).Build(info);
        return skeleton;
    }

    static void PrintWrestler(GameObject skeleton)
    {
        PrintTree(skeleton.transform, "");
        // Takes the first ch_torso below the skeleton, depth first, and reads its material's main
        // texture as a Texture2D.
        var torso = (Texture2D)MeshUtil.FindChildByName("ch_torso", skeleton.transform).GetComponent<Renderer>().material.mainTexture;
        // The pixel index is width × height / 2 + width / 2. For a 4×4 texture that is 8 + 2 = 10,
        // which is row 2, column 2 in row-major order.
        Console.WriteLine("torso texture at its centre: " + torso.GetPixels()[torso.width * torso.height / 2 + torso.width / 2]);
        Console.WriteLine("legs' scale: " + MeshUtil.FindChildByName("C_RightUpLeg", skeleton.transform).localScale);
        Console.WriteLine("height of C_Joints: " + MeshUtil.FindChildByName("C_Joints", skeleton.transform).localPosition.y);
    }

    static void PrintTree(Transform t, string indent)
    {
        // Each level of depth adds two spaces, and " (off)" marks an object that is itself
        // inactive.
        var line = indent + t.name + (t.gameObject.activeSelf ? "" : " (off)");
        var renderer = t.GetComponent<Renderer>();
        if (renderer != null)
            line += ": " + string.Join(", ", renderer.materials.Select(m => m.shader.name == MaskShader ? m.name + " tinted " + m.GetColor("_Color") : m.name));
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++)
            PrintTree(t.GetChild(i), indent + "  ");
    }

    #endregion

    #region the fight and its results

    /// <summary>The objects whose Update the host calls each frame.</summary>
    static readonly List<GameObject> updated = new List<GameObject>();

    /// <summary>The fight scene: the player, the opponent a few steps in front, the on-screen controls.</summary>
    public static MovementInterfaz LayOutFight()
    {
        // Destroys everything in the scene and forgets the updated objects, so a second layout
        // starts from an empty scene.
        GameObject.DestroyAll();
        updated.Clear();
        var player = new GameObject("Player");
        // playerMovement finds the opponent by the name "Oponente". At z = 2 it stands beyond the
        // default reach of 1.2 from the origin, so a punch thrown before moving is counted but
        // does not land.
        var opponent = new GameObject("Oponente");
        opponent.transform.position = new Vector3(0f, 0f, 2f);
        var controls = new GameObject("Controls").AddComponent<MovementInterfaz>();
        // The controls drive this player's playerMovement.
        controls.pm = player.AddComponent<playerMovement>();
        // As the fighter-choice scene would.
        if (PlayerPrefs.GetString("namePlayer") == "")
            PlayerPrefs.SetString("namePlayer", "Kid Dynamo");
        if (PlayerPrefs.GetString("nameCPU") == "")
            PlayerPrefs.SetString("nameCPU", "Iron Mike");
        // Update runs in this order each frame: player, opponent, controls. The opponent has no
        // behaviour, so sending to it does nothing.
        updated.AddRange(new[] { player, opponent, controls.gameObject });
        return controls;
    }

    /// <summary>The results scene: the objects GUIResult1's fields name, "Music" and "SocialController"; then Start.</summary>
    public static GUIResult1 OpenResults()
    {
        var music = new GameObject("Music");
        music.AddComponent<AudioSource>();
        music.AddComponent<Musicon>();
        // Scores sent through GPController are recorded under the board "levels".
        new GameObject("SocialController").AddComponent<GPController>().leaderboard = "levels";
        var screen = new GameObject("Results");
        var result = screen.AddComponent<GUIResult1>();
        result.audio = screen.AddComponent<AudioSource>();
        // GetFields returns public fields only. Each Text or GameObject field gets a fresh object
        // named after the field.
        foreach (var field in typeof(GUIResult1).GetFields())
        {
            if (field.FieldType == typeof(Text))
            {
                var text = new GameObject(field.Name).AddComponent<Text>();
                text.gameObject.AddComponent<Outline>();
                // Every text starts on except txtPremio.
                text.gameObject.SetActive(field.Name != "txtPremio");
                field.SetValue(result, text);
            }
            else if (field.FieldType == typeof(GameObject))
                field.SetValue(result, new GameObject(field.Name));
        }
        // These start switched off.
        foreach (var hidden in new[] { result.bot, result.botnext, result.botExtra, result.botReward, result.panelReward, result.imgReward, result.panelContinue, result.txtMas10 })
            hidden.SetActive(false);
        // imgPremio is an Image, so the loop above does not fill it; it is set here and switched
        // off.
        result.imgPremio = new GameObject("imgPremio").AddComponent<Image>();
        result.imgPremio.gameObject.SetActive(false);
        // Four skill sprites in this order, and eleven clips named number_0 to number_10.
        result.skillsImgs = new[] { "life", "stamina", "strength", "speed" }.Select(n => new Sprite { name = n }).ToArray();
        result.numeros = Enumerable.Range(0, 11).Select(n => new AudioClip { name = "number_" + n }).ToArray();
        // Added so that Frames calls its Update.
        updated.Add(screen);
        // AddComponent runs no Start here, so Start is sent by hand, last, once every field holds
        // its object.
        screen.SendMessage("Start");
        return result;
    }

    /// <summary>Runs frames: the host sets the time and calls Update on each active object.</summary>
    public static void Frames(float seconds, Action afterEach = null)
    {
        // The frame count rounds up. For 0.1 s, 0.1 / 0.03125 = 3.2, so frames 0 to 3 run, which
        // is 4 frames.
        for (int i = 0; i < seconds / Frame; i++)
        {
            Time.deltaTime = Frame;
            // Time.time keeps growing across calls and is never reset, so callers measure from a
            // start value.
            Time.time += Frame;
            // The list is copied so that objects added during an Update don't break the loop.
            // Destroyed and inactive objects are passed over.
            foreach (var go in updated.ToArray())
                if (go && go.activeSelf)
                    go.SendMessage("Update");
            // Runs after every object's Update for that frame.
            afterEach?.Invoke();
        }
    }

    /// <summary>Holds the Escape key for one frame.</summary>
    public static void Escape()
    {
        Input.held.Add(KeyCode.Escape);
        // Frame / Frame is exactly one frame, and the key is released afterwards so later frames
        // don't see it.
        Frames(Frame);
        Input.held.Remove(KeyCode.Escape);
    }

    static int Fight(IEnumerable<string> words)
    {
        var controls = LayOutFight();
        // Set once, before any word runs, from whether "ko" appears anywhere. The "ko" words
        // themselves are skipped below.
        LevelManager.isKnockOut = words.Contains("ko");
        GUIResult1 result = null;
        // Kept for the whole fight, so each PrintChanges prints only what differs from the last
        // print.
        var shown = new Dictionary<string, string>();
        foreach (var word in words)
        {
            // After the results open, only "Escape" or a public method declared on GUIResult1
            // itself is accepted. Inherited methods such as ToString have another DeclaringType
            // and are refused.
            if (result != null && (word == "Escape" || typeof(GUIResult1).GetMethod(word)?.DeclaringType == typeof(GUIResult1)))
            {
                Console.WriteLine("> " + word);
                if (word == "Escape")
                    Escape();
                else
                    result.gameObject.SendMessage(word);
                PrintChanges(result, shown, "");
                // The continue cost prints 10 while "Continues" is unset.
                Console.WriteLine($"coins {PlayerPrefs.GetInt("Dinero")}, continue cost {PlayerPrefs.GetInt("Continues", 10)}, level {PlayerPrefs.GetInt("level")}, "
                    + $"life {PlayerPrefs.GetInt("lifePlayer")}, stamina {PlayerPrefs.GetFloat("staminaPlayer")}, strength {PlayerPrefs.GetFloat("fuerzaPlayer")}, "
                    + $"speed {PlayerPrefs.GetFloat("velocidadPlayer")}, scene asked for: {SceneManager.requested ?? "none"}");
            }
            else if (word == "ko")
                continue;
            else if (result == null && (word == "win" || word == "lose"))
            {
                // Only the first "win" or "lose" opens the results. A later one reaches the last
                // branch, and the fight ends with 1.
                LevelManager.winner = word == "win" ? "Player" : "PC AI";
                Console.WriteLine("> " + word + ": the results scene");
                result = OpenResults();
                Console.WriteLine("music playing: " + GameObject.Find("Music").GetComponent<AudioSource>().isPlaying);
                var start = Time.time;
                // The first print, at 0.00s, shows every field's state. After that, each of the
                // 384 frames prints only what changed, with the seconds since the results opened.
                PrintChanges(result, shown, "0.00s ");
                Frames(12f, () => PrintChanges(result, shown, $"{Time.time - start:F2}s "));
            }
            else if (result == null && typeof(MovementInterfaz).GetMethod(word)?.DeclaringType == typeof(MovementInterfaz))
            {
                // The Vector2(0, 1) is passed only to a method that takes a parameter. SendMessage
                // passes nothing to one that takes none.
                controls.gameObject.SendMessage(word, new Vector2(0f, 1f));
                Frames(0.5f);
                // Effectivity is whole percent: 1 landed of 3 thrown prints 33.
                Console.WriteLine($"> {word}: player at {controls.pm.transform.position}, guard {(controls.pm.bloqueado ? "up" : "down")}, "
                    + $"hits {LevelManager.playerSuccessfulHits} of {LevelManager.playerTotalHits}, effectivity {LevelManager.playerEffectivity}%");
            }
            else
            {
                // Stops at the first unknown word and skips the words after it.
                Console.WriteLine($"unknown word here: {word}");
                return 1;
            }
        }
        return 0;
    }

    /// <summary>Prints each text, object switched on or off, and clip that changed since the last call.</summary>
    static void PrintChanges(GUIResult1 result, Dictionary<string, string> shown, string time)
    {
        foreach (var field in typeof(GUIResult1).GetFields())
        {
            var value = field.GetValue(result);
            // Text is tested before the other cases and AudioSource before Component, so texts and
            // sources give their own states. Other components and GameObjects give on or off.
            // Arrays and any other values give null.
            var state = value is Text text ? (text.gameObject.activeSelf ? "" : "(off) ") + text.text
                : value is AudioSource audio ? (audio.isPlaying ? "playing " + audio.clip?.name : "silent")
                : value is Component component ? (component.gameObject.activeSelf ? "on" : "off")
                : value is GameObject go ? (go.activeSelf ? "on" : "off")
                : null;
            // A field seen for the first time always prints, and after that only a different state
            // prints.
            if (state != null && (!shown.TryGetValue(field.Name, out var before) || before != state))
                Console.WriteLine($"{time}{field.Name}: {state}");
            // The state is stored even when null, which is never printed.
            shown[field.Name] = state;
        }
    }

    #endregion
}

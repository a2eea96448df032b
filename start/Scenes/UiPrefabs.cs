// The Boot scene's prefabs (UI rows, effects, sound object), registered as in-code prefabs.
using System;
using UnityEngine;
using UnityEngine.UI;
using static Start.Scenes.Ui;

namespace Start.Scenes
{
    public static class UiPrefabs
    {
        /// <summary>
        /// Each word becomes a prefab path by prefixing VFX/Impact (Wood gives VFX/ImpactWood), and
        /// the object that path builds carries the same word as its Unity tag.
        /// </summary>
        public static readonly string[] SurfaceTags = { "Metal", "Wood", "Concrete", "Terrain", "Character" };

        /// <summary>
        /// Each call pairs a prefab path with the function that builds that object, either a method
        /// below or an inline lambda.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterPrefab("UI/ServerInfo", ServerInfo);
            Engine.RegisterPrefab("UI/KeySetting", KeySetting);
            // Only this row is built with a Button, by passing true to Row; AreaIcon and
            // ChatMessage use the same row shape without one.
            Engine.RegisterPrefab("UI/WeaponButton", () => Row<LoadOutButton_Weapon>("WeaponButton", true).gameObject);
            Engine.RegisterPrefab("UI/RespawnButton", () => Btn("RespawnButton", null, "", null).gameObject);
            Engine.RegisterPrefab("UI/QuickInfo", () => Txt("QuickInfo", null).gameObject);
            // Txt builds the text under a new OverlayText node, and transform.parent walks back up
            // from it, so the registered root is the node with the text as its child.
            Engine.RegisterPrefab("UI/OverlayText", () => Txt("Text", Node("OverlayText", null).transform).transform.parent.gameObject);
            Engine.RegisterPrefab("UI/KillfeedMessage", KillfeedMessage);
            Engine.RegisterPrefab("UI/ThreeDHudSymbol", ThreeDHudSymbol);
            Engine.RegisterPrefab("UI/AreaIcon", AreaIcon);
            Engine.RegisterPrefab("UI/ChatMessage", ChatMessage);
            Engine.RegisterPrefab("UI/ScoreEntry", ScoreEntry);
            Engine.RegisterPrefab("UI/PersonalInfoMsg", PersonalInfoMsg);
            // Since C# 5 each foreach pass has its own loop variable, so every lambda keeps its
            // own name: VFX/Blood builds Effect("Blood"), not the last name, Explosion.
            foreach (string name in new[] { "Dirt", "Blood", "Metal", "Wood", "Concrete", "Explosion" })
                Engine.RegisterPrefab("VFX/" + name, () => Effect(name));
            foreach (string tag in SurfaceTags)
                Engine.RegisterPrefab("VFX/Impact" + tag, () => { GameObject go = Obj("Impact" + tag, null); go.tag = tag; return go; });
            Engine.RegisterPrefab("VFX/BulletHole", () => Obj("BulletHole", null));
            // AudioSource is added before SoundObject, so it is already on the object when
            // SoundObject is attached.
            Engine.RegisterPrefab("SFX/SoundObject", () => { GameObject go = Obj("SoundObject", null); go.AddComponent<AudioSource>(); go.AddComponent<SoundObject>(); return go; });
        }

        public static AudioClip Clip(string name, float length)
        {
            return new AudioClip(name, length);
        }

        // A row: a RectTransform with an Image (and a Button if asked), component T and a Text child.
        static T Row<T>(string name, bool button) where T : Component
        {
            GameObject go = Node(name, null, 300, 30);
            go.AddComponent<Image>();
            if (button)
                go.AddComponent<Button>();
            Txt("Text", go.transform);
            // T is added last, after the Image, the optional Button and the Text child exist, so
            // callers like AreaIcon can pick those up from the returned component.
            return go.AddComponent<T>();
        }

        static GameObject ServerInfo()
        {
            GameObject go = Node("ServerInfo", null, 600, 30);
            UIServerInfo row = go.AddComponent<UIServerInfo>();
            Transform t = go.transform;
            row.serverName = Txt("Name", t);
            row.mapName = Txt("Map", t);
            row.playerCount = Txt("Players", t);
            row.ping = Txt("Ping", t);
            row.highlightImage = Img("Highlight", t);
            return go;
        }

        static GameObject KeySetting()
        {
            GameObject go = Node("KeySetting", null, 300, 30);
            UIKeySetting row = go.AddComponent<UIKeySetting>();
            row._text = Txt("Action", go.transform);
            row._button = Btn("Button", go.transform, "", null);
            // _buttonTxt is set through Wire.Set, which finds a field by name whatever its
            // visibility, base classes included; the value is the first Text found under the
            // button Btn made.
            Wire.Set(row, "_buttonTxt", row._button.GetComponentInChildren<Text>());
            return go;
        }

        static GameObject KillfeedMessage()
        {
            GameObject go = Node("KillfeedMessage", null, 400, 30);
            go.AddComponent<CanvasGroup>();
            UIKillfeedMessage msg = go.AddComponent<UIKillfeedMessage>();
            msg.killer = Txt("Killer", go.transform);
            msg.whatHappend = Txt("What", go.transform);
            msg.killed = Txt("Killed", go.transform);
            return go;
        }

        static GameObject ThreeDHudSymbol()
        {
            GameObject go = Node("ThreeDHudSymbol", null);
            UIThreeDHudSymbol symbol = go.AddComponent<UIThreeDHudSymbol>();
            symbol.image = Img("Icon", go.transform);
            symbol.textComp = Txt("Text", go.transform);
            return go;
        }

        static GameObject AreaIcon()
        {
            UIAreaIcon icon = Row<UIAreaIcon>("AreaIcon", false);
            // GetComponentInChildren checks the row root first, which has an Image and no Text,
            // then its children, so it lands on the Text child that Row added; the Image is the
            // root's own.
            icon._txt = icon.GetComponentInChildren<Text>();
            icon._backgroundImg = icon.GetComponent<Image>();
            return icon.gameObject;
        }

        static GameObject ChatMessage()
        {
            HUDChatMessage msg = Row<HUDChatMessage>("ChatMessage", false);
            msg._textComp = msg.GetComponentInChildren<Text>();
            msg._backgroundImage = msg.GetComponent<Image>();
            return msg.gameObject;
        }

        static GameObject ScoreEntry()
        {
            GameObject go = Node("ScoreEntry", null, 400, 30);
            go.AddComponent<Image>();
            ScoreEntry entry = go.AddComponent<ScoreEntry>();
            entry.name = Txt("Name", entry.transform);
            entry.kills = Txt("Kills", entry.transform);
            entry.death = Txt("Deaths", entry.transform);
            return go;
        }

        static GameObject PersonalInfoMsg()
        {
            GameObject go = Node("PersonalInfoMsg", null, 400, 30);
            go.AddComponent<CanvasGroup>();
            UIPersonalInfoMsg msg = go.AddComponent<UIPersonalInfoMsg>();
            msg._txtComp0 = Txt("Text0", go.transform);
            msg._txtComp1 = Txt("Text1", go.transform);
            msg._txtComp2 = Txt("Text2", go.transform);
            return go;
        }

        static GameObject Effect(string name)
        {
            // The ParticleSystem goes on first so it is present when VFX_Particle_Effect is added;
            // the name is both the path suffix and the object name, e.g. Dirt for VFX/Dirt.
            GameObject go = Obj(name, null);
            go.AddComponent<ParticleSystem>();
            go.AddComponent<VFX_Particle_Effect>();
            return go;
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the scene's part for the tests: a fresh player, objects built as a scene holds them, and the serialized
/// fields a scene would fill.
/// </summary>
static class Scene {
    /// <summary>A fresh start of the player with no saved progress.</summary>
    public static void Fresh() {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Application.platform = RuntimePlatform.LinuxPlayer;
        WFrame.GameData.SharedData.Clear();
        UnlockManager.instance.Init();
        UnlockManager.currentLv = 1;
        UnlockManager.full_version = "full_version";
        UnlockManager.all_content = "all_content";
        UnlockManager.all_level = "all_level";
        UnlockManager.no_ads = "no_ads";
    }

    /// <summary>An inactive object holding T with its empty serialized fields filled; SetActive(true) wakes it as
    /// a scene load would.</summary>
    public static T Build<T>(string name = null, Transform parent = null, int depth = 3) where T : Component {
        var go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
        if (parent != null) { go.transform.SetParent(parent, false); }
        T component = go.AddComponent<T>();
        Fill(component, depth);
        return component;
    }

    /// <summary>A child object holding the components.</summary>
    public static GameObject Add(Transform parent, string name, params Type[] components) {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>A prefab: active itself, asleep on an inactive shelf as assets are, and served by Resources under
    /// its name.</summary>
    public static T Prefab<T>(string name) where T : Component {
        var shelf = new GameObject("Prefabs");
        shelf.SetActive(false);
        T prefab = Build<T>(name, shelf.transform);
        prefab.gameObject.SetActive(true);
        Resources.Register(name, prefab.gameObject);
        return prefab;
    }

    /// <summary>The pointer at the world position.</summary>
    public static PointerEventData At(Vector3 p) {
        return new PointerEventData(null) { position = p };
    }

    /// <summary>The player drags the tool (the object with the trigger) from where it rests onto the target, the
    /// physics reports the overlap for the frames, and the player lets go (unless the drag was taken away
    /// meanwhile).</summary>
    public static void Drop(Component tool, Component target, int frames = 1) {
        var trigger = tool.GetComponent<CollisionTriggerTool>();
        UGUIDrag drag = trigger.drager;
        drag.OnBeginDrag(At(drag.dragTarget.position));
        drag.OnDrag(At(target.transform.position));
        trigger.OnTriggerEnter2D(target.GetComponent<Collider2D>());
        Engine.RunFrames(frames);
        if (drag) { drag.OnEndDrag(At(target.transform.position)); }
    }

    /// <summary>Fills the script's empty serialized fields: objects and components as children named by the
    /// field, placeholders for art, empty strings and arrays, as a scene would hold them.</summary>
    public static void Fill(Component component, int depth = 2) {
        for (Type t = component.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType) {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) { continue; }
                object value = f.GetValue(component);
                if (value != null && !(value is UnityEngine.Object o && !o)) { continue; }
                value = Make(f.FieldType, component.transform, f.Name, depth);
                if (value != null) { f.SetValue(component, value); }
            }
        }
    }

    static object Make(Type type, Transform parent, string name, int depth) {
        if (type == typeof(string)) { return ""; }
        if (type.IsArray) { return Array.CreateInstance(type.GetElementType(), 0); }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) { return Activator.CreateInstance(type); }
        if (type == typeof(GameObject)) { return Add(parent, name); }
        if (typeof(Component).IsAssignableFrom(type)) {
            Type concrete = type == typeof(Graphic) ? typeof(Image) : type == typeof(Collider2D) ? typeof(BoxCollider2D) : type;
            if (concrete.IsAbstract) { return null; }
            GameObject go = Add(parent, name);
            if (concrete == typeof(Transform)) { return go.transform; }
            Component c = go.AddComponent(concrete);
            if (depth > 0 && concrete.Assembly != typeof(GameObject).Assembly) { Fill(c, depth - 1); }
            return c;
        }
        if (typeof(UnityEngine.Object).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null) {
            var asset = (UnityEngine.Object)Activator.CreateInstance(type);
            asset.name = name;
            return asset;
        }
        return null;
    }
}

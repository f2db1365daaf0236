using System;
using System.Linq;
using System.Reflection;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The host's part: the scene, a frame for each typed line, what the screen shows.
public static class Program
{
    public static void Main()
    {
        var scene = new GameScene();
        for (var frame = 1; Console.ReadLine() is { } line; frame++)
        {
            Console.WriteLine($"frame {frame}");
            Engine.RunFrame(line);
            var items = Object.FindObjectsByType<InventoryItem>(FindObjectsSortMode.None).Select(i => $"{i.gameObject.name} {(Vector2)i.transform.position}");
            Console.WriteLine($"{scene.Local}\n{scene.Remote}\n  items: {string.Join(", ", items)}");
        }
    }
}

// What the scene and the prefabs would hold.
public class GameScene
{
    public readonly PlayerView Local, Remote;
    public readonly GameObject HealPrefab = Item<HealItemType>("heal");

    public GameScene()
    {
        Engine.Reset();
        new GameObject("NetworkManager").AddComponent<NetworkManager>().StartHost();
        Local = new PlayerView("Local player", 0, 0, 0);
        Remote = new PlayerView("Remote player", 1.5f, 3, 1);
        Spawner(HealPrefab, -2);
        Spawner(Item<OxygenItemType>("oxygen"), 2);
        var station = Loader.Child(null, "Oxygen station", 0, -4);
        var trigger = station.AddComponent<CircleCollider2D>();
        trigger.radius = 1;
        station.AddComponent<OxygenStation>().Load("proximityTrigger", trigger);
    }

    public static void Spawner(GameObject prefab, float x) =>
        Loader.Child(null, $"{prefab.name} item spawner", x, 0).AddComponent<ItemSpawner>().Load("spawnObject", prefab);

    private static GameObject Item<T>(string name) where T : ItemType, new()
    {
        var item = new GameObject(name, false) { tag = "InventoryItem" };
        item.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        item.AddComponent<CircleCollider2D>().radius = 0.25f;
        item.AddComponent<NetworkObject>();
        item.AddComponent<InventoryItem>().Load("itemType", ScriptableObject.CreateInstance<T>());
        return item;
    }
}

public static class Loader
{
    public static GameObject Child(this GameObject parent, string name, float x, float y)
    {
        var child = new GameObject(name);
        child.transform.parent = parent?.transform;
        child.transform.localPosition = new Vector3(x, y, 0);
        return child;
    }

    // Sets serialized private fields as the engine's loader does.
    public static void Load(this object target, params object[] fields)
    {
        for (var i = 0; i < fields.Length; i += 2)
        {
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
        }
    }
}

// A player as its prefab holds it.
public class PlayerView
{
    public readonly GameObject Player, Camera, Canvas, HealthBar, OxygenBar, Highlight;
    public readonly GameObject[] Slots;
    public readonly PlayerController Controller;
    public readonly PlayerInventory Inventory;

    public PlayerView(string name, float x, float y, ulong owner)
    {
        Player = Loader.Child(null, name, x, y);
        Player.tag = "Player";
        Player.AddComponent<Rigidbody2D>();
        Player.AddComponent<CircleCollider2D>();
        Player.AddComponent<NetworkObject>();
        Player.AddComponent<ClientNetworkTransform>();
        Controller = Player.AddComponent<PlayerController>();
        Controller.pickupRadius = Controller.pickupDistance = 1;
        Inventory = Player.AddComponent<PlayerInventory>();
        Inventory.inventoryObject = Player.Child("Drop point", 0, 1);
        Camera = Player.Child("Camera", 0, 0);
        Canvas = Player.Child("Canvas", 0, 0);
        HealthBar = Canvas.Child("Health bar", 0, 4);
        OxygenBar = Canvas.Child("Oxygen bar", 0, 3.5f);
        Slots = Enumerable.Range(-1, 3).Select(i => Canvas.Child("Hotbar slot", i, -4)).ToArray();
        Highlight = Canvas.Child("Hotbar highlight", -1, -4);
        Controller.Load("playerCam", Camera.AddComponent<Camera>(), "canvas", Canvas, "healthBar", HealthBar, "oxygenBar", OxygenBar);
        Inventory.Load("hotbarSlots", Slots, "hotbarHighlight", Highlight);
        Array.ForEach(Slots, s => s.AddComponent<Image>());
        Player.GetComponent<NetworkObject>().SpawnWithOwnership(owner);
    }

    public string Sprite(int slot) => Slots[slot].GetComponent<Image>().sprite?.name;

    public override string ToString()
    {
        var hotbar = Enumerable.Range(0, 3).Select(i => i == Inventory.GetInventoryIndex() ? $">[{Sprite(i)}]" : $"[{Sprite(i)}]");
        var bars = Canvas.activeSelf ? $"bars {HealthBar.transform.localScale.x:F2} {OxygenBar.transform.localScale.x:F2}" : "camera and canvas off";
        return $"  {Player.name}: position {(Vector2)Player.transform.position} facing {(Vector2)Player.transform.up} health {Controller.GetHealthValue()[1]:0.##}" +
            $" oxygen {Controller.GetOxygenValue()[1]:0.##} {bars} hotbar {string.Join(" ", hotbar)}";
    }
}

using System.Linq;
using UnityEngine;
using Xunit;

// What players do, through the example's scene and typed frames.
public class GameTests
{
    private readonly GameScene scene = new();
    private PlayerView Local => scene.Local;
    private Transform Player => Local.Player.transform;
    private float Health => Local.Controller.GetHealthValue()[1];
    private float Oxygen => Local.Controller.GetOxygenValue()[1];

    private static void Frames(string line, int count = 1)
    {
        for (var i = 0; i < count; i++)
        {
            Engine.RunFrame(line);
        }
    }

    private static T[] Live<T>() => Object.FindObjectsByType<T>(FindObjectsSortMode.None);

    private void PickUpAt(float x)
    {
        Frames("");
        Player.position = new Vector3(x, 0, 0);
        Frames("e");
    }

    private void Hurt(float amount) => Local.Controller.RequestChangeHealthServerRpc(-amount, Local.Player);

    [Fact]
    public void StartHoldsPlayersItemsAndStation()
    {
        Frames("");
        Assert.True(Local.Controller.IsOwner);
        Assert.False(scene.Remote.Controller.IsOwner);
        Assert.Equal(new[] { "heal(Clone)", "oxygen(Clone)" }, Live<InventoryItem>().Select(i => i.gameObject.name));
        Assert.Single(Live<OxygenStation>());
    }

    [Fact]
    public void MoveSlowsWhileTurning()
    {
        Frames("d", 2);
        Assert.InRange(Player.position.x, 0.13f, 0.23f);
    }

    [Fact]
    public void TurnsToMovementThenToPointer()
    {
        Frames("a", 10);
        Assert.Equal(-1, Player.up.x, 3);
        Frames("rightButton position=400,0", 20);
        Assert.Equal(-1, Player.up.y, 3);
    }

    [Fact]
    public void OxygenBarDrainsOneUnitASecond()
    {
        Frames("", 50);
        Assert.Equal(0.99f, Local.OxygenBar.transform.localScale.x, 3);
        Assert.Equal(1, Local.HealthBar.transform.localScale.x);
    }

    [Fact]
    public void HealthAndOxygenStayWithinTheirTotals()
    {
        Local.Controller.SetOxygenLevel(500);
        Hurt(500);
        Frames("");
        Assert.Equal((100, 0), (Oxygen, Health));
        Local.Controller.SetOxygenLevel(0);
        Hurt(-500);
        Frames("");
        Assert.Equal((0, 100), (Oxygen, Health));
    }

    [Fact]
    public void RemoteCameraAndCanvasAreOff()
    {
        Frames("");
        Assert.True(Local.Camera.activeSelf && Local.Canvas.activeSelf);
        Assert.False(scene.Remote.Camera.activeSelf || scene.Remote.Canvas.activeSelf);
    }

    [Fact]
    public void MeleeHitsOtherPlayersInReach()
    {
        Frames("rightButton leftButton position=400,500");
        Assert.Equal(100, scene.Remote.Controller.GetHealthValue()[1]);
        Player.position = new Vector3(2, 1.2f, 0);
        Frames("");
        Frames("rightButton leftButton position=400,500");
        Assert.Equal(95, scene.Remote.Controller.GetHealthValue()[1]);
        Assert.Equal(100, Health);
    }

    [Fact]
    public void PickupFillsSelectedThenFreeSlotsUntilFull()
    {
        PickUpAt(-1);
        PickUpAt(1);
        Assert.Equal(("heal", "oxygen"), (Local.Sprite(0), Local.Sprite(1)));
        Assert.Empty(Live<InventoryItem>());
        GameScene.Spawner(scene.HealPrefab, 0);
        GameScene.Spawner(scene.HealPrefab, 0);
        PickUpAt(0);
        Assert.Equal("heal", Local.Sprite(2));
        Assert.Single(Live<InventoryItem>());
    }

    [Fact]
    public void CycleMovesTheHighlightWrappingAtBothEnds()
    {
        Frames("scroll=1");
        Assert.Equal(Local.Slots[2].transform.position, Local.Highlight.transform.position);
        Frames("scroll=-1");
        Assert.Equal(Local.Slots[0].transform.position, Local.Highlight.transform.position);
    }

    [Fact]
    public void OxygenItemFillsOxygenAndIsGone()
    {
        PickUpAt(1);
        Frames("leftButton");
        Assert.Equal(100, Oxygen);
        Assert.Null(Local.Inventory.inventory[0]);
    }

    [Fact]
    public void HealItemHealsWhatWasLostAndKeepsTheRest()
    {
        PickUpAt(-1);
        Hurt(30);
        Frames("leftButton");
        Assert.Equal(100, Health);
        Assert.Equal("heal", Local.Sprite(0));
        Hurt(80);
        Frames("");
        Frames("leftButton");
        Assert.Equal(90, Health);
        Assert.Null(Local.Sprite(0));
    }

    [Fact]
    public void DropPutsTheItemAtTheDropPointOnlyFromAFullSlot()
    {
        PickUpAt(-1);
        Frames("q");
        Assert.Equal(Local.Inventory.inventoryObject.transform.position, Live<InventoryItem>()[0].transform.position);
        Assert.Null(Local.Sprite(0));
        Frames("");
        Frames("q");
        Assert.Equal(2, Live<InventoryItem>().Length);
    }

    [Fact]
    public void OxygenStationRefillsAPlayerInside()
    {
        Player.position = new Vector3(0, -3, 0);
        Local.Controller.SetOxygenLevel(10);
        Frames("");
        Assert.Equal(100, Oxygen);
    }

    [Fact]
    public void ItemSpawnerPlacesItsItemAndRemovesItself()
    {
        Frames("");
        Assert.Empty(Live<ItemSpawner>());
        Assert.Equal(new Vector3(-2, 0, 0), Live<InventoryItem>()[0].transform.position);
    }

    [Fact]
    public void RemotePlayerKeepsItsStateAgainstLocalInput()
    {
        Frames("d", 5);
        Assert.Equal(new Vector3(1.5f, 3, 0), scene.Remote.Player.transform.position);
        Assert.Equal(1, scene.Remote.Player.transform.up.y);
        Assert.Equal(Vector2.zero, scene.Remote.Player.GetComponent<Rigidbody2D>().linearVelocity);
    }
}

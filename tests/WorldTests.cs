/*
 * Checks, through simulated frames, how the truck eases to the pickup point, how a bin is lifted,
 * emptied, flung and destroyed, and how a pedestrian arcs between two ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
    [Fact]
    public void TheTruckEasesToThePickupPositionWhereTheFrontBinStands()
    {
        Play play = new Play();
        play.Do("click Button_StartGame");
        play.Move(0);
        // The pickup point is on the front bin's side, and the next slice's Fluffy stands on the
        // opposite side.
        bool left = play.Game.Positionlist[0] == "left";
        Transform pickup = GameObject.Find(left ? "PickupPosition_Left" : "PickupPosition_Right").transform;
        Transform fluffySide = GameObject.Find(left ? "PickupPosition_Right" : "PickupPosition_Left").transform;
        Assert.Equal(fluffySide.position, play.Game.WorldSlicelist[1].transform.Find("Fluffy").position);
        // The truck is over a unit away just after the move and within 0.01 a second later, so it
        // eases there rather than jumping.
        Assert.True(Vector3.Distance(play.Game.GarbageTruck.transform.position, pickup.position) > 1);
        play.Do("wait 1");
        Assert.True(Vector3.Distance(play.Game.GarbageTruck.transform.position, pickup.position) < 0.01f);
    }

    [Fact]
    public void TheTrucksFirstContactLiftsTheBinWhichTipsOutItsGarbageAndIsFlungAway()
    {
        Play play = new Play();
        play.Do("click Button_StartGame");
        // The bin is fetched before the move because pickup reparents it to the truck, after which
        // the slice no longer holds it.
        GameObject bin = play.Game.WorldSlicelist[1].transform.Find("GarbageBin(Clone)").gameObject;
        play.Move(0);
        play.Do("wait 0.1");
        Assert.Equal(play.Game.GarbageTruck.transform, bin.transform.parent);
        Assert.False(bin.transform.Find("Arrow").gameObject.activeSelf);
        Assert.Equal(2, bin.GetComponent<Animation>()["Garbage"].speed);
        Assert.True(bin.GetComponent<Animation>().isPlaying);
        Assert.True(GameObject.Find("TruckArms").GetComponent<Animation>().isPlaying);

        play.Do("wait 0.5");
        Assert.Null(bin.transform.parent);
        GameObject garbage = GameObject.Find("Garbage(Clone)");
        Assert.All(garbage.transform.Cast<Transform>(), piece => Assert.NotEqual(Vector3.zero, piece.GetComponent<Rigidbody>().velocity));
        Vector3 flung = bin.transform.position;
        // A second contact must not lift the bin again: it stays unparented and moves over 5
        // units.
        bin.SendMessage("OnTriggerEnter", play.Game.GarbageTruck.GetComponent<Collider>());
        play.Do("wait 0.1");
        Assert.Null(bin.transform.parent);
        Assert.True(Vector3.Distance(flung, bin.transform.position) > 5);

        play.Do("wait 0.5");
        // Unity's == treats destroyed objects as null; both still exist here and are gone half a
        // second later.
        Assert.False(garbage == null || bin == null);
        play.Do("wait 0.5");
        Assert.True(garbage == null && bin == null);
    }

    [Fact]
    public void APedestrianWalksThereAndBackAlongALowArcTurningAtEachEnd()
    {
        Play play = new Play();
        PeopleController walker = Object.FindObjectOfType<PeopleController>();
        play.Do("wait 2.5");
        // After 2.5 seconds the walker is 0.5 to 2 units above its start, which makes a low arc.
        Assert.True(walker.transform.position.y > walker.WalkPositions[0].transform.position.y + 0.5f);
        Assert.True(walker.transform.position.y < walker.WalkPositions[0].transform.position.y + 2);
        ReachEnd(play, walker, walker.WalkPositions[1]);
        // This compares the rotation's y quaternion component to three decimal places.
        Assert.Equal(walker.ReverseRotationEnd.transform.rotation.y, walker.transform.rotation.y, 3);
        ReachEnd(play, walker, walker.WalkPositions[0]);
        Assert.Equal(walker.WalkPositions[0].transform.rotation.y, walker.transform.rotation.y, 3);
    }

    private static void ReachEnd(Play play, PeopleController walker, GameObject end)
    {
        // Each "wait 0" runs exactly one frame, and the walker must land exactly on the end within
        // 350 frames, about 5.8 seconds.
        for (int frame = 0; walker.transform.position != end.transform.position; frame++)
        {
            Assert.True(frame < 350);
            play.Do("wait 0");
        }
    }
}

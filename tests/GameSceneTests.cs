/*
 * Runs the game scene through the test base's engine: each test boots, enters the round (mostly
 * through Enter), then moves objects onto or near the player, holds keys or clicks buttons, and
 * checks state, HUD text, PlayerPrefs and the event strings in Engine.events. Put takes a spare
 * pooled clone and switches it on at a chosen spot, so a test can cause a pickup, crash or
 * obstacle hit without driving to it. Frames steps the simulation one frame at a time, while Play
 * runs scripted waits, holds, clicks and sends. The coin sums assume the Bank starts at its
 * default 1000 coins.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GameSceneTests : GameTest
{
    /// <summary>
    /// Looked up by tag on every use, so after a Restart it gives the new scene's player.
    /// </summary>
    static Transform Player { get { return GameObject.FindGameObjectWithTag("Player").transform; } }

    /// <summary>Menu, PlayGame, and a first frame with the player off the first coins and pickups.</summary>
    static CarController Enter(bool traffic = false)
    {
        Boot();
        Play("click PlayGame");
        // Only the traffic tests pass true; the other tests keep crossing cars off the road.
        MyPoolNew.poolNew.traffic = traffic;
        // Every test that uses Enter starts from x 8, z 0, and the steering and distance checks
        // count from here.
        Player.position = new Vector3(8, 0.5f, 0);
        Frames(1);
        return Player.GetComponent<CarController>();
    }

    static GameObject Pooled(string name)
    {
        // Inactive objects sort first because false orders before true, so a spare clone is taken
        // before one already in play; First throws when no clone has that name.
        return Engine.Objects.OrderBy(g => g.activeSelf).First(g => g.name == name + "(Clone)");
    }

    static GameObject Put(GameObject g, Vector3 at, int frames = 1)
    {
        // The spot is set before SetActive so the object comes on where the test wants it; the
        // frames then let collisions and scripts react.
        g.transform.position = at;
        g.SetActive(true);
        Frames(frames);
        return g;
    }

    static void Coins(int n)
    {
        // Each coin gets its own frame on the player, so n coins are taken one at a time.
        for (int i = 0; i < n; i++) Put(Pooled("Coin"), Player.position);
    }

    [Fact]
    public void PlayShowsLoadingThenMakesTheSelectedCarThePlayer()
    {
        // Car 2 should become the player, named after its prefab clone and carrying that car's
        // speed of 44.
        PlayerPrefs.SetInt("SelectedCar", 2);
        Boot();
        GameObject loading = Named("Loading");
        // PlayGame shows Loading at once, and the scene change comes on the next frame, which also
        // hides it.
        Get<MenuManager>().PlayGame();
        Assert.True(loading.activeSelf);
        Frames(1);
        Assert.Equal(2, Engine.sceneIndex);
        Assert.Equal("Player Car 2(Clone)", Player.name);
        Assert.Equal(44, Player.GetComponent<CarController>().speed);
        Assert.False(loading.activeSelf);
    }

    [Fact]
    public void HoldingWSpeedsUpWithHudAndZoomLettingGoBrakesAndADSteer()
    {
        CarController car = Enter();
        UIManager hud = UIManager.uiMan;
        Camera cam = Camera.main;
        Outline outline = hud.speedText.GetComponent<Outline>();
        Input.held.Add(KeyCode.W);
        // After 70 frames of W the run button has grown to 1.2 and the HUD shows 14 km/h with a
        // grey outline; by 300 frames it shows 30 km/h and the outline is red.
        Frames(70);
        Assert.Equal(1.2f, hud.run.transform.localScale.x, 3);
        Assert.Equal("14 km/h", hud.speedText.text);
        Assert.Equal(Color.grey, outline.effectColor);
        Frames(230);
        Assert.Equal("30 km/h", hud.speedText.text);
        Assert.Equal(Color.red, outline.effectColor);
        Assert.Equal("1 km", hud.distanceText.text);
        // The camera trails 6 to 14 behind on z and zooms out only slightly, keeping
        // orthographicSize between 5 and 5.5.
        Assert.InRange(Player.position.z - cam.transform.position.z, 6, 14);
        Assert.InRange(cam.orthographicSize, 5, 5.5f);
        Input.held.Remove(KeyCode.W);
        Play("hold A 1");
        Assert.Equal(1, hud.run.transform.localScale.x, 3);
        // One second after W is let go, z velocity is still between 9 and 11, while A has moved x
        // from 8 to about 3; 0.4 s of D then brings it back only to about 5.
        Assert.InRange(car.rig.velocity.z, 9, 11);
        Assert.InRange(Player.position.x, 2.9f, 3.1f);
        Play("hold D 0.4");
        Assert.InRange(Player.position.x, 4.9f, 5.1f);
    }

    static GameObject[] Active(string tag)
    {
        // activeInHierarchy leaves out objects under a parent that is switched off.
        return Engine.Objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    /// <summary>
    /// The front edge as these tests reckon it: z plus the BoxCollider's local size z, ignoring its
    /// center and the scale.
    /// </summary>
    static float End(GameObject land) { return land.transform.position.z + land.GetComponent<BoxCollider>().size.z; }

    [Fact]
    public void PassedLandComesBackAheadWithTwoToSevenCoinsAndSometimesThreePickups()
    {
        Enter();
        Assert.Equal(-20, Active("Ground").Min(g => g.transform.position.z));
        Input.held.Add(KeyCode.W);
        int spawned = 0, rows = 0;
        for (int f = 0; f < 600; f++)
        {
            GameObject[] coins = Active("Coin"), picks = Active("Pick");
            // Ground z values from before the frame pick out the recycled piece afterwards: it is
            // the one whose z is new.
            float[] before = Active("Ground").Select(g => g.transform.position.z).ToArray();
            // Where the next piece must go: the furthest front edge, taken before anything moves.
            float end = Active("Ground").Max(End);
            Frames(1);
            GameObject land = Active("Ground").FirstOrDefault(g => !before.Contains(g.transform.position.z));
            if (land == null) continue;
            spawned++;
            Assert.Equal(4, Active("Ground").Length);
            // A piece is moved only once the rearmost one is more than 30 behind the player, and
            // four pieces stay active.
            Assert.True(before.Min() + 30 < Player.position.z);
            Assert.Equal(end, land.transform.position.z);
            // Except compares references, so only coins that came on in this frame count, and
            // there must be 2 to 7 per piece.
            Assert.InRange(Active("Coin").Except(coins).Count(), 2, 7);
            int row = Active("Pick").Except(picks).Count();
            // Pickups come as a full row of three or not at all; rows counts the pieces that got
            // one.
            Assert.True(row == 0 || row == 3);
            rows += row / 3;
        }
        Assert.InRange(spawned, 5, 30);
        // Over 600 frames 5 to 30 pieces come back, and at least one piece, but not every piece,
        // gets a pickup row.
        Assert.InRange(rows, 1, spawned - 1);
    }

    [Fact]
    public void SegmentsNearThePlayerSendCrossingCarsThatTheFarWallPutsAway()
    {
        Enter(true);
        // The first segment ahead of z 0; its own cars are told apart from others by their
        // trafficMan.
        TrafficManager seg = Active("Ground").Select(g => g.GetComponent<TrafficManager>()).First(t => t.transform.position.z > 0);
        TrafficCar[] cars = Active("TrafficCar").Select(g => g.GetComponent<TrafficCar>()).Where(c => c != null && c.trafficMan == seg).ToArray();
        Assert.Equal(2, cars.Length);
        // One car waits at each spawn point, the one at spawnPos1 facing +x and the one at
        // spawnPos2 facing -x.
        TrafficCar right = cars.Single(c => c.transform.position == seg.spawnPos1.position);
        Assert.Equal(1, right.transform.forward.x, 3);
        Assert.Contains(cars, c => c.transform.position == seg.spawnPos2.position && c.transform.forward.x < -0.99f);
        // Runs until the +x car is switched off, capped at 400 frames so the loop always ends; the
        // car must be put away between x 10 and 11.5.
        for (int f = 0; f < 400 && right.gameObject.activeSelf; f++) Frames(1);
        Assert.False(right.gameObject.activeSelf);
        Assert.InRange(right.transform.position.x, 10, 11.5f);
    }

    [Fact]
    public void AReusedSegmentGetsAnObstacleItsPropsBackAndNewCars()
    {
        Enter(true);
        GameObject[] segs = Active("Ground");
        // Each segment is switched off, moved 300 ahead and switched on, and the checks follow
        // with no frame in between, so the reset has to happen as it is switched on.
        foreach (GameObject seg in segs.Take(2))
        {
            TrafficManager t = seg.GetComponent<TrafficManager>();
            GameObject cone = t.phyzixObjects[0];
            seg.SetActive(false);
            // Velocity given while the segment is off must be cleared when it comes back.
            cone.GetComponent<Rigidbody>().velocity = Vector3.one;
            seg.transform.position += new Vector3(0, 0, 300);
            seg.SetActive(true);
            // The cone comes back to the segment's position plus (6, 0.5, 2), with no parent.
            Assert.Equal(seg.transform.position + new Vector3(6, 0.5f, 2), cone.transform.position);
            Assert.Equal(Vector3.zero, cone.GetComponent<Rigidbody>().velocity);
            Assert.Null(cone.transform.parent);
            Assert.True(t.spawnedObstacle.activeSelf);
            // The obstacle stands a third of the way along: segment z plus size z / 3.
            Assert.Equal(seg.transform.position.z + seg.GetComponent<BoxCollider>().size.z / 3, t.spawnedObstacle.transform.position.z, 3);
            Assert.Contains(Active("TrafficCar"), c => c.transform.position == t.spawnPos1.position);
        }
        TrafficManager quiet = segs[2].GetComponent<TrafficManager>();
        // With HasTraffic off, this segment must send no car ahead of its own z over the next 150
        // frames.
        quiet.HasTraffic = false;
        quiet.gameObject.SetActive(false);
        quiet.transform.position += new Vector3(0, 0, 300);
        quiet.gameObject.SetActive(true);
        Frames(150);
        Assert.DoesNotContain(Active("TrafficCar"), c => c.GetComponent<TrafficCar>()?.trafficMan == quiet && c.transform.position.z > quiet.transform.position.z);
        // The obstacles used so far: the barrier centred on x 0, the saw at x 3 on one side or the
        // other.
        Assert.Equal(0, Named("ABarrier(Clone)").transform.position.x);
        Assert.Equal(3, System.Math.Abs(Named("Saw(Clone)").transform.position.x));
    }

    [Fact]
    public void AWreckLeftBehindIsPutAwayAndComesBackFromThePoolUpright()
    {
        CarController car = Enter();
        // Two frames on the player turn the taxi into a wreck with every constraint dropped.
        TrafficCar taxi = Put(Pooled("Taxi"), Player.position, 2).GetComponent<TrafficCar>();
        Rigidbody rig = taxi.GetComponent<Rigidbody>();
        Assert.False(taxi.IsAlive);
        Assert.Equal(RigidbodyConstraints.None, rig.constraints);
        Player.position += new Vector3(0, 0, 20);
        Frames(300);
        Assert.False(taxi.gameObject.activeSelf);
        // Coming back from the pool restores it: alive, no gravity, height held and rotation
        // frozen.
        taxi.gameObject.SetActive(true);
        Assert.True(taxi.IsAlive);
        Assert.False(rig.useGravity);
        Assert.Equal(RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation, rig.constraints);
    }

    [Fact]
    public void TheTrainResetsRingingItsBellOnlyWhenThePlayerIsNear()
    {
        Enter();
        Transform train = Named("Train").transform;
        // Early in the round the train stays within x -40 to 60 and shows no reset event.
        Frames(400);
        Assert.InRange(train.position.x, -40, 60);
        Assert.False(Saw("Train sound none"));
        // Only after the player is moved to z 180 do 650 frames bring the reset event and the
        // bell.
        Player.position = new Vector3(8, 0.5f, 180);
        Frames(650);
        Assert.True(Saw("Train sound none"));
        Assert.True(Saw("FxManager sound bell"));
    }

    [Fact]
    public void TheSawBladeSwingsAndTheBombLaunchesWhenEnabledAndGoesOnImpact()
    {
        Enter();
        // Child 0 is the blade: 40 frames after the saw comes on it is 1.5 to 1.8 to one side and
        // turned, and 80 frames later it is as far to the other side.
        Transform blade = Put(Pooled("Saw"), new Vector3(0, 0.5f, 30), 40).transform.GetChild(0);
        Assert.InRange(blade.localPosition.x, 1.5f, 1.8f);
        Assert.NotEqual(Quaternion.identity, blade.localRotation);
        Frames(80);
        Assert.InRange(blade.localPosition.x, -1.8f, -1.5f);
        FxManager.fxMan.ActivateHelicopter(Player.position);
        GameObject bomb = Named("Bomb");
        Frames(1);
        // One frame after the helicopter starts, the bomb is moving faster than 4 on z, and within
        // 100 frames an impact has switched it off.
        Assert.True(bomb.GetComponent<Rigidbody>().velocity.z > 4);
        Frames(100);
        Assert.False(bomb.activeSelf);
    }

    [Fact]
    public void HittingACarExplodesAndEndsTheRoundWithScoresDieAdAndSaves()
    {
        CarController car = Enter();
        Coins(2);
        // At z 150 the round's distance shows as 1 km and is saved as 1.
        Player.position = new Vector3(8, 0.5f, 150);
        Frames(1);
        Put(Pooled("Taxi"), Player.position);
        Assert.False(car.CanRun);
        Assert.True(Saw("FxManager sound explosion") && FxManager.fxMan.explosionPs.isPlaying);
        Frames(120);
        Assert.True(Saw("UI trigger GameOver") && Saw("android currentActivity.ShowADOnGamePlayDie()"));
        Assert.Equal("1 km", UIManager.uiMan.tDist.text);
        Assert.Equal("2", UIManager.uiMan.tCoins.text);
        // Saved totals for the round; Coins is the Bank's 1000 plus the 2 picked up.
        foreach (var (key, value) in new[] { ("longestDist", 1), ("TodaysDistance", 1), ("TodaysCoins", 2), ("TodaysCrashes", 1), ("TotalDriveTime", 1), ("Coins", 1002) })
            Assert.Equal(value, PlayerPrefs.GetInt(key));
    }

    [Fact]
    public void AHoleDropsTheCarWithoutExplosionAndAShorterRoundKeepsTheBest()
    {
        CarController car = Enter();
        // A stored best of 5 is more than this round covers, so it must survive the game over.
        PlayerPrefs.SetInt("longestDist", 5);
        Put(Named("Hole"), Player.position, 70);
        Assert.False(car.CanRun);
        // The car falls, with y velocity below -5 after 70 frames over the hole, and nothing
        // explodes.
        Assert.True(car.rig.velocity.y < -5);
        Assert.False(Saw("FxManager sound explosion"));
        Assert.True(Saw("UI trigger GameOver"));
        Assert.Equal(5, PlayerPrefs.GetInt("longestDist"));
    }

    [Fact]
    public void AWreckDoesNotKillButABarrierDoesAndIsKnockedAway()
    {
        CarController car = Enter();
        TrafficCar wreck = Put(Pooled("Taxi"), new Vector3(8, 0.5f, 10)).GetComponent<TrafficCar>();
        // By the icon order in the pickup test, power 3 is shoot; setting powerReady skips the
        // pickup.
        car.selectedPow = 3;
        UIManager.uiMan.powerReady = true;
        Play("click UsePower", "wait 0.4");
        Assert.False(wreck.IsAlive);
        Player.position = wreck.transform.position;
        Frames(1);
        // Driving onto the dead taxi leaves the car running.
        Assert.True(car.CanRun);
        GameObject barrier = Put(Pooled("ABarrier"), Player.position + new Vector3(0, 0, 1.5f), 2);
        Assert.False(car.CanRun);
        // A barrier 1.5 ahead ends the run within two frames and is a solid, non-kinematic body,
        // not a trigger.
        Assert.False(barrier.GetComponent<Rigidbody>().isKinematic || barrier.GetComponent<BoxCollider>().isTrigger);
    }

    [Fact]
    public void ATrainKillsTheCarAndIsThrownOffItsTrack()
    {
        CarController car = Enter();
        Put(Named("Train"), Player.position + new Vector3(8, 0, 0));
        Assert.False(car.CanRun);
        Assert.False(Named("Train").GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void CoinsPayTheRoundAndTheBankAndFillAFrenzyThatDrainsAway()
    {
        CarController car = Enter();
        UIManager hud = UIManager.uiMan;
        Coins(1);
        Assert.Equal(1, ProgressManager.progress.collectedCoins);
        Assert.Equal(1001, Bank.myBank.myMoney);
        Assert.Equal("1", hud.coinsText.text);
        // Each coin adds 10 to the slider, and after ten coins in all GoCrazy has fired and the
        // rainbow is on.
        Assert.Equal(10, hud.crazySlider.value);
        Coins(9);
        Assert.True(Saw("UI trigger GoCrazy") && FxManager.fxMan.rainbow.activeSelf);
        Play("hold W 4");
        Assert.True(car.rig.velocity.z > 35);
        Frames(300);
        Assert.False(FxManager.fxMan.rainbow.activeSelf);
        // 300 frames later the frenzy has drained: rainbow off, slider at 0.
        Assert.Equal(0, hud.crazySlider.value);
    }

    [Fact]
    public void AirborneCoinsDoNotFillAndAFrenzyNeitherRestartsNorCountsVictimsUntilDrained()
    {
        CarController car = Enter();
        GameObject pad = Put(Named("JumpPad"), Player.position);
        // A coin taken in the pad's jump still pays the Bank but leaves the slider at 0.
        Coins(1);
        Assert.Equal(1001, Bank.myBank.myMoney);
        Assert.Equal(0, UIManager.uiMan.crazySlider.value);
        pad.SetActive(false);
        Frames(60);
        Coins(11);
        // A pedestrian hit during the frenzy must not give a star.
        Put(Active("NPC")[0], Player.position);
        Assert.False(Saw("UI trigger Star1"));
        Frames(560);
        Coins(10);
        // After 560 frames the first frenzy has drained and ten more coins start a second one;
        // exactly two GoCrazy events also show the 11th coin of the batch did not restart the
        // first.
        Assert.Equal(2, Engine.events.Count(e => e == "UI trigger GoCrazy"));
    }

    [Fact]
    public void APickupSpinsTheWheelToOneOfFivePowersThatUsePowerSpends()
    {
        CarController car = Enter();
        UIManager hud = UIManager.uiMan;
        GameObject pick = Put(Pooled("Pickup"), Player.position);
        Assert.True(Saw("FxManager sound pow") && Saw("UI trigger PowIn"));
        // The list order maps selectedPow 1 to 5 onto jump, nos, shoot, fly and coin.
        GameObject icon = new[] { hud.pJump, hud.pNos, hud.pShoot, hud.pFly, hud.pCoin }[car.selectedPow - 1];
        Assert.True(icon.activeSelf);
        Frames(20);
        Assert.False(pick.activeSelf);
        Put(pick, Player.position);
        // While a power is held, a second pickup does not spin again: PowIn appears exactly once.
        Assert.Single(Engine.events, "UI trigger PowIn");
        Play("click UsePower");
        Assert.True(Saw("UI trigger PowOut"));
        Assert.False(icon.activeSelf || car.hasPower || hud.powerReady);
    }

    [Fact]
    public void EachPowerDoesItsOwnThingButNoneFiresMidJump()
    {
        CarController car = Enter();
        UIManager hud = UIManager.uiMan;
        // Sets the power directly and marks it ready, skipping the pickup wheel.
        void Use(int power)
        {
            car.selectedPow = power;
            hud.powerReady = true;
            Play("click UsePower");
        }
        TrafficCar taxi = Put(Pooled("Taxi"), new Vector3(8, 0.5f, 15)).GetComponent<TrafficCar>();
        Use(3);
        Frames(20);
        Assert.False(taxi.IsAlive);
        Use(1);
        Frames(25);
        Assert.InRange(Player.position.y, 2, 2.5f);
        Use(5);
        // Power 5 asked for mid-jump does not fire, so powerReady stays true.
        Assert.True(hud.powerReady);
        Frames(40);
        Use(4);
        Frames(100);
        // Fly holds the car at a height of 4 to 4.5 after 100 frames.
        Assert.InRange(Player.position.y, 4, 4.5f);
        Frames(120);
        Use(5);
        Assert.Equal(10, ProgressManager.progress.collectedCoins);
        // On the ground, power 5 pays 10 coins to both the round and the Bank: 1000 + 10 = 1010.
        Assert.Equal(1010, Bank.myBank.myMoney);
        Use(2);
        // Nos pushes z velocity to between 40 and 45.
        Assert.InRange(car.rig.velocity.z, 40, 45);
    }

    [Fact]
    public void HitPedestriansDieAndAddStarsUpToThreeWithTheHelicopterThenArePutAway()
    {
        Enter();
        foreach (GameObject walker in Active("NPC")) Put(walker, Player.position);
        // Four walkers, each put on the player for a frame, give four deaths and four cries, but
        // stars stop at three, and the third brings the helicopter and its HUD frame.
        Assert.Equal(4, Engine.events.Count(e => e == "Walker trigger Dead"));
        Assert.Equal(4, Engine.events.Count(e => e == "FxManager sound ouch"));
        Assert.Equal(3, Engine.events.Count(e => e.StartsWith("UI trigger Star")));
        Assert.True(Saw("UI trigger Star3") && FxManager.fxMan.helicopter.activeSelf && UIManager.uiMan.heliFrame.activeSelf);
        Player.position += new Vector3(0, 0, 20);
        Frames(250);
        // Left 20 behind, the dead walkers are all put away within 250 frames.
        Assert.Empty(Active("NPC"));
    }

    [Fact]
    public void APedestrianStepsOnceAStepDelayAndTurnsAtTheBenchAheadOnlyOnceSeen()
    {
        Boot();
        Play("click PlayGame");
        MyPoolNew.poolNew.traffic = false;
        // Single needs exactly one walker at x 3; Both puts the bench 1 to its -x side at the same
        // z.
        Transform walker = Active("NPC").Single(g => g.transform.position.x == 3).transform, bench = Named("Bench").transform;
        void Both(float z)
        {
            walker.position = new Vector3(3, 0.5f, z);
            bench.position = new Vector3(2, 0.5f, z);
        }
        Both(-20);
        Frames(1);
        // Placed again after the first frame, so the 150-frame wait starts from z -20.
        Both(-20);
        Frames(150);
        // With both at z -20 the walker ends facing -x, and at z 20 it ends facing +x.
        Assert.Equal(-1, walker.forward.x, 3);
        Both(20);
        Frames(150);
        Assert.Equal(1, walker.forward.x, 3);
        // Every walker sends the same Move string, so the others are switched off to count only
        // this one.
        foreach (GameObject other in Active("NPC")) other.SetActive(other.transform == walker);
        int steps = Engine.events.Count(e => e == "Walker trigger Move");
        Frames((int)(walker.GetComponent<AnimalControl>().stepDelay * 500));
        // stepDelay * 500 frames must give 9 to 11 Move events, about one every stepDelay * 50
        // frames.
        Assert.InRange(Engine.events.Count(e => e == "Walker trigger Move") - steps, 9, 11);
    }

    [Fact]
    public void DesertTreeBestMarkerAndJumpPadEachDoTheirPart()
    {
        CarController car = Enter();
        BiomeFx desert = Named("Desert").GetComponent<BiomeFx>();
        // Moves the player to x 0 at the given z and gives triggers there two frames.
        void At(float z) { Player.position = new Vector3(0, 0.5f, z); Frames(2); }
        At(115);
        // At z 115 the desert colours take over dust and skid; by z 140 they are back to white and
        // black.
        Assert.Equal(desert.sandColor, car.dust.startColor);
        Assert.Equal(desert.skidColor, car.skid.startColor);
        At(140);
        Assert.Equal(Color.white, car.dust.startColor);
        Assert.Equal(Color.black, car.skid.startColor);
        Assert.True(FxManager.fxMan.treePs.isPlaying);
        // The tree particles play at z 140.
        Assert.Equal(140, FxManager.fxMan.treePs.transform.position.z);
        At(160);
        // At z 160 the best marker sparks and the newBest sound plays.
        Assert.True(Named("Sparks").GetComponent<ParticleSystem>().isPlaying && Saw("FxManager sound newBest"));
        At(80);
        // At z 80 the pad fires its animation, and 25 frames later the car is at a height of 2 to
        // 2.5.
        Assert.True(Saw("JumpPad trigger JumpPad") && car.IsJumping);
        Frames(25);
        Assert.InRange(Player.position.y, 2, 2.5f);
    }

    [Fact]
    public void APadHitInTheAirDoesNotAnimateButKeepsTheCarUp()
    {
        CarController car = Enter();
        GameObject pad = Named("JumpPad");
        car.selectedPow = 1;
        UIManager.uiMan.powerReady = true;
        Play("click UsePower", "wait 0.8");
        Put(pad, Player.position);
        Assert.False(Saw("JumpPad trigger JumpPad"));
        Frames(30);
        // The pad hit 0.8 s into a power jump skips its animation, but the car is still jumping 30
        // frames later.
        Assert.True(car.IsJumping);
    }

    [Fact]
    public void PauseStopsTimeAndAudioContinueResumesRestartAndBackToMenuLoad()
    {
        Enter();
        Play("click Pause", "hold W 1");
        // While paused, timeScale is 0, audio is paused, and a second of W leaves z at 0.
        Assert.True(Saw("UI trigger Pause") && AudioListener.pause);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, Player.position.z);
        Play("click Continue", "hold W 1");
        Assert.True(Saw("UI trigger UnPause") && !AudioListener.pause);
        Assert.True(Player.position.z > 3);
        GameManager round = GameManager.gameMan;
        Play("click Pause", "click Restart");
        Assert.Equal(2, Engine.sceneIndex);
        // Restart from pause reloads scene 2 with a new GameManager and must undo the pause: audio
        // on and timeScale 1.
        Assert.NotSame(round, GameManager.gameMan);
        Assert.False(AudioListener.pause);
        Assert.Equal(1, Time.timeScale);
        Play("wait 0.1", "click BackToMenu");
        Assert.Equal(1, Engine.sceneIndex);
    }

    [Fact]
    public void DoublingIsOfferedFromTenCoinsAndPaysTheRoundAgain()
    {
        Enter();
        Coins(9);
        Put(Named("Hole"), Player.position, 70);
        // Nine coins are one short, so the double button stays hidden.
        Assert.False(UIManager.uiMan.coin2xButton.activeSelf);
        Play("click Restart");
        Player.position = new Vector3(8, 0.5f, 0);
        Frames(1);
        Coins(12);
        Put(Named("Hole"), Player.position, 70);
        Assert.True(UIManager.uiMan.coin2xButton.activeSelf);
        Play("send UI Give2xCoins");
        Assert.Equal("24", UIManager.uiMan.tCoins.text);
        // Round two takes 12 coins and doubling shows 24; the Bank ends at 1000 + 9 + 12 + 12 =
        // 1033, and that is also saved.
        Assert.Equal(1033, Bank.myBank.myMoney);
        Assert.Equal(1033, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void ATouchOnRunThroughThePointerInterfacesDrivesWhileWIsUp()
    {
        CarController car = Enter();
        TouchControls run = UIManager.uiMan.run;
        ((IPointerDownHandler)run).OnPointerDown(null);
        Frames(50);
        Assert.Equal(1.2f, run.transform.localScale.x, 3);
        Assert.InRange(car.rig.velocity.z, 9, 11);
        ((IPointerUpHandler)run).OnPointerUp(null);
        Frames(50);
        // Once the touch is lifted, 50 frames bring z velocity to 0.
        Assert.Equal(0, car.rig.velocity.z);
    }
}

/*
 * Each fact gets a freshly started application on config.json and drives its CameraManager with
 * simulated one-finger drags, two-finger pinches, raw touches and keys through Engine. It then
 * checks positions, Euler angles and screen projections after stepping frames with Engine.Step,
 * Run, RunUntil or RunSeconds. The helpers read the managers from the BaseApplication singleton on
 * each access, so they always reach the application started by the current test's constructor.
 * Angles are compared modulo 360 and vectors by distance, with tolerances sized to each move.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The camera's moves, the touches, the auto-rotation and points of view on config.json's camera: start centred on the kiosk
/// at 202.5 units, pitch 45°, 5 units above the terrain at least, altitude 400 at most, view centre in (-100..500)²; screen 1920x1080.
/// </summary>
public class CameraTests : AppTest
{
    /// <summary>
    /// The middle of the 1920x1080 screen, used as the start point of most drags and pinches.
    /// </summary>
    private static readonly Vector2 cCentre = new Vector2(960, 540);

    /// <summary>
    /// xUnit builds a new instance for each fact, so every test starts its own application with the
    /// camera at its initial pose.
    /// </summary>
    public CameraTests()
    {
        StartApplication();
    }

    private static CameraManager Cam => BaseApplication.GetInstance().CameraMgr;

    private static WorldManager World => BaseApplication.GetInstance().WorldMng;

    private static TouchManager Touches => BaseApplication.GetInstance().TouchMng;

    private static MapObject Obj(string pId) => DataManager.GetInstance().GetNode(pId).MapObject;

    private static Vector3 Summit => Obj("summit").WorldCoordinates;

    /// <summary>
    /// Height of the camera above the terrain straight below it; the guard tests compare it with
    /// minAltitudeAboveTerrain.
    /// </summary>
    private static float Clearance() => Cam.GetPos().y - World.GetTerrainAltitudeUnder(Cam.GetPos());

    /// <summary>
    /// eulerAngles gives values in [0, 360), so a yaw of -10° reads 350; that is why the tests
    /// compare through Angle.
    /// </summary>
    private static float Yaw => Cam.GetRot().eulerAngles.y;

    private static float Pitch => Cam.GetRot().eulerAngles.x;

    /// <summary>
    /// WorldToScreenPoint also returns the depth in z, which the implicit conversion to Vector2
    /// drops.
    /// </summary>
    private static Vector2 Screen(Vector3 pPos) => Cam.WorldToScreenPoint(pPos);

    /// <summary>
    /// Called with pFrames 0 and the same start and end, it acts as a tap in the Tap tests.
    /// </summary>
    private static void Drag(Vector2 pFrom, Vector2 pTo, int pFrames) => Engine.Drag(new[] { pFrom }, new[] { pTo }, pFrames);

    /// <summary>Two fingers around pAt, pFrom then pTo pixels from it</summary>
    private static void Pinch(Vector2 pAt, float pFrom, float pTo, int pFrames)
    {
        // Example: Pinch(lAt, 100, 300, n) moves the fingers from 200 px apart to 600 px apart,
        // which spreads them.
        Engine.Drag(new[] { pAt - new Vector2(pFrom, 0), pAt + new Vector2(pFrom, 0) }, new[] { pAt - new Vector2(pTo, 0), pAt + new Vector2(pTo, 0) }, pFrames);
    }

    /// <summary>A finger pDx*4 pixels right of pAt, moving pDx pixels right</summary>
    private static Touch Finger(int pId, Vector2 pAt, float pDx) => new Touch { fingerId = pId, position = pAt + new Vector2(pDx * 4, 0), deltaPosition = new Vector2(pDx, 0), phase = TouchPhase.Moved };

    /// <summary>
    /// Also used with Vector2 arguments, which convert to Vector3 with z 0, so screen points are
    /// compared in pixels.
    /// </summary>
    private static void Near(Vector3 pExpected, Vector3 pActual, float pTolerance)
    {
        Assert.True((pExpected - pActual).magnitude <= pTolerance, "expected " + pExpected + ", got " + pActual);
    }

    /// <summary>
    /// Wraps the difference into [-180, 180); the +540 keeps the left operand positive, because C#
    /// % keeps the sign of the dividend. Example: expected -10, actual 350 gives (360 % 360 + 540)
    /// % 360 - 180 = 0.
    /// </summary>
    private static void Angle(float pExpected, float pActual, float pTolerance = 0.05f)
    {
        Assert.InRange(((pActual - pExpected) % 360f + 540f) % 360f - 180f, -pTolerance, pTolerance);
    }

    /// <summary>
    /// Covers panning by drag, zooming toward the touched ground point by pinch, and a deactivated
    /// TouchManager ignoring both.
    /// </summary>
    [Fact]
    public void Touches_DragPansAlongTheGroundAndPinchZoomsTowardTheTouchedPoint()
    {
        // glisser vers le bas de l'écran : la caméra avance à plat de 80 % du glissement du sol (Translate)
        Vector3 lStart = Cam.GetPos();
        // The finger moves 200 px toward the bottom of the screen, and the camera is expected to
        // advance 40.6 units in +z and nowhere else.
        Drag(cCentre, cCentre - new Vector2(0, 200), 10);
        Near(lStart + new Vector3(0, 0, 40.6f), Cam.GetPos(), 0.5f);
        // No projected delta is left over once the drag has ended.
        Assert.Equal(Vector3.zero, Touches.projectedDeltaPos);

        // écarter les doigts : vers le point du sol sous leur centre, qui y reste
        Vector2 lAt = new Vector2(1200, 400);
        // lTarget is the ground point under lAt before the zoom; the camera must end at least 20
        // units closer to it but no closer than 5.
        Assert.True(World.RaycastOnTerrain(Cam.ScreenPointToRay(lAt), out Vector3 lTarget));
        float lDist = Vector3.Distance(Cam.GetPos(), lTarget);
        Pinch(lAt, 100, 300, 10);
        RunSeconds(3);
        Assert.InRange(Vector3.Distance(Cam.GetPos(), lTarget), 5f, lDist - 20f);
        // The zoom keeps the target under the fingers to within 2 px.
        Near(lAt, Screen(lTarget), 2f);
        Assert.Equal(0f, Touches.grabDeltaRadius);

        // rapprocher les doigts : s'éloigne
        lDist = Vector3.Distance(Cam.GetPos(), lTarget);
        // Fingers go from 600 to 400 px apart, so the camera must back away by more than 10 units.
        Pinch(lAt, 300, 200, 5);
        RunSeconds(3);
        Assert.True(Vector3.Distance(Cam.GetPos(), lTarget) > lDist + 10f);

        // désactivé : rien ne bouge
        Touches.Deactivate();
        lStart = Cam.GetPos();
        Drag(cCentre, cCentre + new Vector2(0, 200), 10);
        Pinch(lAt, 100, 300, 10);
        // The tolerance of 0.001 checks that neither the drag nor the pinch moved the camera at
        // all.
        Near(lStart, Cam.GetPos(), 0.001f);
    }

    [Fact]
    public void RotateAroundMode_FingersTurnAndPitchTheCameraInPlace()
    {
        Cam.SetCamMode(CamMode.RotateAround);
        Vector3 lPos = Cam.GetPos();
        // From yaw 0, 100 px to the right gives -10° of yaw, and the next 100 px up gives +10° of
        // pitch, 45 to 55.
        Drag(cCentre, cCentre + new Vector2(100, 0), 10);
        Angle(-10f, Yaw);
        Drag(cCentre, cCentre + new Vector2(0, 100), 10);
        Angle(55f, Pitch);
        // At that rate 300 px more would reach 85°, but pitch is expected to stop between 66.9 and
        // 70, with the position unchanged throughout.
        Drag(cCentre, cCentre + new Vector2(0, 300), 10);
        Assert.InRange(Pitch, 66.9f, 70f);
        Near(lPos, Cam.GetPos(), 0.001f);
    }

    [Fact]
    public void ArrowKeys_PitchAndTurnAroundTheViewCentre_CtrlBigger_ShiftContinuous()
    {
        Vector3 lCentre = Cam.CamCenterOnMap();
        // Each press acts once per step: Up tilts the pitch by -1°, Left turns the yaw by +1°, and
        // with Ctrl held Right turns it by -5°.
        Engine.Press(KeyCode.UpArrow);
        Engine.Step();
        Angle(44f, Pitch);
        Engine.Press(KeyCode.DownArrow);
        Engine.Step();
        Angle(45f, Pitch);

        Engine.Press(KeyCode.LeftArrow);
        Engine.Step();
        Angle(1f, Yaw);
        Engine.SetKey(KeyCode.LeftControl, true);
        Engine.Press(KeyCode.RightArrow);
        Engine.Step();
        Angle(-4f, Yaw);
        // The point of the map at the centre of the view stays within 0.5 units, so the turns
        // happen around it.
        Near(lCentre, Cam.CamCenterOnMap(), 0.5f);

        // Ctrl + Maj, flèche tenue : 5° puis 0.5° par image
        Engine.SetKey(KeyCode.LeftShift, true);
        Engine.SetKey(KeyCode.UpArrow, true);
        // Ctrl and Shift with Up held for 10 frames: 45 - 5 - 10 * 0.5 = 35°.
        Engine.Run(10);
        Angle(45f - 5f - 10 * 0.5f, Pitch, 0.1f);
        Engine.SetKey(KeyCode.LeftControl, false);
        Engine.SetKey(KeyCode.UpArrow, false);
        Engine.SetKey(KeyCode.LeftArrow, true);
        // Shift alone with Left held: 1° then 0.1° per frame, so -4 + 1 + 10 * 0.1 = -2°.
        Engine.Run(10);
        Angle(-4f + 1f + 10 * 0.1f, Yaw, 0.1f);
        Engine.SetKey(KeyCode.LeftShift, false);
        // Without Shift a held arrow does not repeat, so the yaw stays at -2.
        Engine.Run(10);
        Angle(-2f, Yaw, 0.1f);
    }

    [Fact]
    public void GoTo_FliesInAnArcToTheTarget_AndRefusesAnotherFlightMeanwhile()
    {
        Vector3 lStart = Cam.GetPos(), lTarget = new Vector3(300, 150, 50);
        Quaternion lRot = Quaternion.Euler(60, 90, 0);
        // The camera is in GoTo mode during the flight and in the mode passed here, Basic, once it
        // arrives.
        Cam.GoTo(lTarget, lRot, true, CamMode.Basic);
        Assert.False(Cam.alignmentCompleted);
        Assert.Equal(CamMode.GoTo, Cam.Mode);
        Engine.Run(8);
        // This second GoTo, made during the flight, is expected to be ignored: the camera still
        // ends at lTarget with lRot.
        Cam.GoTo(new Vector3(0, 100, 0), false);
        Engine.Run(7);
        // After 15 frames the camera is more than 5 units above the mean height of start and
        // target, which shows the flight arcs upward.
        Assert.True(Cam.GetPos().y > (lStart.y + lTarget.y) / 2 + 5f);
        Engine.Run(20);
        Assert.True(Cam.alignmentCompleted);
        Assert.Equal(CamMode.Basic, Cam.Mode);
        Near(lTarget, Cam.GetPos(), 0.01f);
        Assert.True(Quaternion.Angle(lRot, Cam.GetRot()) < 0.01f);
    }

    [Fact]
    public void Guards_TerrainClearanceAreaLimitsAndMaxAltitude()
    {
        // zoom sans fin sur le sommet : jamais sous l'altitude minimale
        for (int i = 0; i < 150; i++)
        {
            // The summit's screen point is recomputed each frame because the camera moves between
            // frames.
            Vector2 lAt = Screen(Summit);
            // Finger 0 sits 200 px left and moves left by 50 px, finger 1 mirrors it, so every
            // frame is a spreading pinch.
            Engine.SetTouches(Finger(0, lAt, -50), Finger(1, lAt, 50));
            Engine.Step();
            Assert.True(Clearance() >= Cam.minAltitudeAboveTerrain - 0.01f);
        }
        // After 150 frames of zooming the clearance ends within 2 units of the minimum and never
        // goes below it.
        Assert.True(Clearance() < Cam.minAltitudeAboveTerrain + 2f);
        Near(Summit, Cam.GetPos(), 15f);

        // une cible sous le terrain : recul jusqu'au-dessus
        Cam.GoTo(new Vector3(200, 50, 150), false);
        for (int i = 0; i < 60; i++)
        {
            Engine.Step();
            Assert.True(Clearance() > 0.5f);
        }
        Assert.True(Clearance() >= Cam.minAltitudeAboveTerrain);

        // centre de la vue hors des limites : ramené sur le bord
        Cam.SetRot(Quaternion.Euler(45, 0, 0));
        // With pitch 45 and yaw 0, x = 900 puts the view centre past 500, and SetPos is expected
        // to bring it back to the edge at once.
        Cam.SetPos(new Vector3(900, 150, 200));
        Assert.InRange(Cam.CamCenterOnMap().x, 499f, 500.5f);
        Cam.SetPos(new Vector3(100, 150, -700));
        Assert.InRange(Cam.CamCenterOnMap().z, -100.5f, -99f);
        // An upward drag pans toward -z, further out, and the view centre must still stay at the
        // -100 edge.
        Drag(cCentre, cCentre + new Vector2(0, 300), 10);
        Assert.InRange(Cam.CamCenterOnMap().z, -100.5f, -99f);

        // au-dessus de l'altitude maximale : ramenée dessous, aussi en dézoomant
        Cam.SetPos(new Vector3(200, 600, -300));
        RunSeconds(2);
        Assert.InRange(Cam.GetPos().y, 390f, Cam.maxAltitude + 0.1f);
        // Fingers go from 800 to 100 px apart, a zoom out, and the altitude still must not pass
        // the maximum.
        Pinch(cCentre, 400, 50, 20);
        RunSeconds(3);
        Assert.InRange(Cam.GetPos().y, 350f, Cam.maxAltitude + 0.1f);
    }

    [Fact]
    public void CenteringCoordsOn_PutsAPointAtTheViewCentre_AndASetOfPointsOnScreen()
    {
        // The summit lands at the screen centre, and its depth reads 60 plus nearClipPlane.
        Cam.SetPos(Cam.CenteringCoordsOn(Summit, 60));
        Near(cCentre, Screen(Summit), 1f);
        Assert.Equal(60f + Cam.GetCamera().nearClipPlane, Cam.WorldToScreenPoint(Summit).z, 1);
        // With no distance given, the depth becomes minAltitudeAboveTerrain plus nearClipPlane.
        Cam.SetPos(Cam.CenteringCoordsOn(Summit));
        Assert.Equal(Cam.minAltitudeAboveTerrain + Cam.GetCamera().nearClipPlane, Cam.WorldToScreenPoint(Summit).z, 1);

        // une trace, une zone (GetCamPositionToViewObject : CenteringCoordsOn(Points)), de face et tournée
        foreach (string lId in new[] { "ridge_trail", "pasture" })
        {
            MapObject lObject = Obj(lId);
            // A Track gives its points; any other object here is cast to Zone.
            Vector3[] lPoints = lObject is Track lTrack ? lTrack.Points : ((Zone)lObject).Points;
            foreach (float lYaw in new[] { 0f, 30f })
            {
                Cam.SetRot(Quaternion.Euler(45, lYaw, 0));
                // The position is computed under the rotation just set, so both yaws are checked;
                // 1.5 s leaves time for the flight.
                Cam.GoTo(lObject.GetCamPositionToViewObject(), true);
                RunSeconds(1.5f);
                foreach (Vector3 lPoint in lPoints)
                {
                    Vector3 lScreen = Cam.WorldToScreenPoint(lPoint);
                    // Each point must be in front of the camera (z > 0) and on the 1920x1080
                    // screen, with a 1 px margin.
                    Assert.True(lScreen.z > 0 && lScreen.x > -1 && lScreen.x < 1921 && lScreen.y > -1 && lScreen.y < 1081, lId + lYaw + lScreen);
                }
            }
        }
    }

    [Fact]
    public void AlignWithTrackBegining_FliesToTheFollowPositionLookingAtTheStart()
    {
        Track lTrack = (Track)Obj("ridge_trail");
        Cam.follow_LookPosition = lTrack.Points[0];
        Cam.follow_Position = lTrack.Points[0] + new Vector3(-40, 30, 0);
        foreach (bool lV2 in new[] { false, true })
        {
            // The camera is reset before each variant so both fly the same way.
            Cam.SetPos(new Vector3(300, 150, 50));
            Cam.AlignWithTrackBegining(lTrack.gameObject.transform, lV2);
            Assert.Equal(CamMode.AlignWithTrack, Cam.Mode);
            Assert.False(Cam.alignmentCompleted);
            // As in the GoTo test, a GoTo during the alignment must be ignored.
            Cam.GoTo(Vector3.zero, false);
            Engine.Run(10);
            // After 10 frames the camera is still more than 10 units away, so the alignment is
            // animated.
            Assert.True(Vector3.Distance(Cam.GetPos(), Cam.follow_Position) > 10f);
            Assert.True(Engine.RunUntil(() => Cam.alignmentCompleted, 200));
            // The tolerance allows nearClipPlane plus 0.01 between the camera and follow_Position.
            Near(Cam.follow_Position, Cam.GetPos(), Cam.GetCamera().nearClipPlane + 0.01f);
            Near(cCentre, Screen(Cam.follow_LookPosition), 1f);
        }
    }

    [Fact]
    public void AnimateRotAround_TurnsAroundTheViewCentre_UntilDoneOrAborted()
    {
        Assert.True(World.RaycastOnTerrain(Cam.ScreenPointToRay(cCentre), out Vector3 lPivot));
        Vector3 lArm = Cam.GetPos() - lPivot;
        // Turns by 90° around the ground point at the view centre; the -90 call right after is
        // expected to be ignored while this one runs.
        Cam.AnimateRotAround(90, 1);
        Assert.False(Cam.animateOriCompleted);
        Cam.AnimateRotAround(-90, 1);
        Assert.True(Engine.RunUntil(() => Cam.animateOriCompleted, 60));
        Angle(90f, Yaw);
        // The arm from pivot to camera is rotated 90° about the vertical axis, so the camera keeps
        // its distance to the pivot.
        Near(lPivot + Quaternion.Euler(0, 90, 0) * lArm, Cam.GetPos(), 0.05f);

        Cam.AnimateRotAround(-90, 1);
        Engine.Run(10);
        // Abort stops the turn where it is: between 60 and 85°, and it stays there for 30 more
        // frames.
        Cam.AbortRotAroundAnimation();
        Assert.True(Cam.animateOriCompleted);
        float lYaw = Yaw;
        Assert.InRange(lYaw, 60f, 85f);
        Engine.Run(30);
        Angle(lYaw, Yaw);
    }

    [Fact]
    public void FollowTarget_SetsFollowSpeed_AndStopsTheIdleAutoRotation()
    {
        Cam.SetFollowSpeed(4);
        // Only the last call counts: speed 3 gives a follow distance of 30.
        Cam.SetFollowSpeed(3);
        Assert.Equal(30f, Cam.TargetFollowDistance, 3);

        // une minute sans toucher ni bouger : la caméra tourne autour du centre de la vue
        Assert.True(BaseApplication.GetModule(out CamRotatorModule _));
        RunSeconds(50);
        // A zero-frame tap resets the idle time; 50 s later the yaw is still 0 and 20 s after that
        // it has begun to turn.
        Drag(cCentre, cCentre, 0);
        RunSeconds(50);
        Angle(0f, Yaw);
        RunSeconds(20);
        Assert.InRange(Yaw, 1f, 359f);

        // en suivi de cible : plus de rotation
        Cam.follow_Position = Cam.GetPos();
        // The follow points are set to the current pose and 100 units ahead, and the yaw must then
        // not move for 70 s.
        Cam.follow_LookPosition = Cam.GetPos() + Cam.transform.forward * 100;
        Cam.SetCamMode(CamMode.FollowTarget, Obj("summit").gameObject.transform);
        float lYaw = Yaw;
        RunSeconds(70);
        Angle(lYaw, Yaw, 0.01f);
        Cam.SetCamMode(CamMode.Basic);
        RunSeconds(70);
        // Back in Basic mode, 70 s of idling turns the yaw by at least 5°.
        Assert.InRange((Yaw - lYaw + 360f) % 360f, 5f, 355f);
    }

    [Fact]
    public void ForwardTranslate_MovesStraightAlongTheView()
    {
        Vector3 lStart = Cam.GetPos();
        Cam.ForwardTranslate(20);
        Near(lStart + Cam.transform.forward * 20, Cam.GetPos(), 0.01f);
    }

    [Fact]
    public void Radius_ReachesTheGroundUnderTheLeftEdgeOfTheView()
    {
        // Radius is the distance from the view centre on the map to the ground under the left edge
        // of the screen's middle row.
        Assert.True(World.RaycastOnTerrain(Cam.ScreenPointToRay(new Vector2(0, 540)), out Vector3 lEdge));
        Assert.Equal(Vector3.Distance(lEdge, Cam.CamCenterOnMap()), Cam.Radius(), 2);
    }

    [Fact]
    public void ObjectIsVisible_OnlyInFrontOfTheCameraAndOnScreen()
    {
        Transform lSummit = Obj("summit").gameObject.transform;
        Assert.True(Cam.ObjectIsVisible(lSummit));
        Cam.SetRot(Quaternion.Euler(45, 90, 0));
        Assert.False(Cam.ObjectIsVisible(lSummit));
        // Looks at the point mirrored through the camera, which puts the summit straight behind
        // it.
        Cam.LookAt(Cam.GetPos() - (lSummit.position - Cam.GetPos()));
        Assert.False(Cam.ObjectIsVisible(lSummit));
    }

    [Fact]
    public void Tap_OpensTheNodeOfTheClickablePOIUnderTheFinger()
    {
        // désactivé, à côté, en glissant : rien
        Touches.Deactivate();
        Drag(Screen(Summit), Screen(Summit), 0);
        Touches.Activate();
        // A tap on empty ground and a 50 px drag that starts on the summit must both leave no
        // navigation.
        Drag(new Vector2(200, 200), new Vector2(200, 200), 0);
        Drag(Screen(Summit), Screen(Summit) + new Vector2(50, 0), 5);
        Assert.DoesNotContain(mLogs, l => l.StartsWith("Navigate to : /home"));
        Drag(Screen(Summit), Screen(Summit), 0);
        Assert.Contains("Navigate to : /home/map/summit", mLogs);

        mLogs.Clear();
        // With isClickable false the same tap must no longer navigate.
        Obj("summit").gameObject.GetComponent<PritetroSelectable>().isClickable = false;
        Drag(Screen(Summit), Screen(Summit), 0);
        Assert.DoesNotContain("Navigate to : /home/map/summit", mLogs);
    }

    [Fact]
    public void Tap_InTheMiddleOfATrackOpensIt_APointOnItFirst()
    {
        Vector3[] lPoints = ((Track)Obj("ridge_trail")).Points;
        // The screen point halfway between the track's points 3 and 4.
        Vector2 lMiddle = Screen((lPoints[3] + lPoints[4]) / 2);
        Drag(lMiddle, lMiddle, 0);
        Assert.Contains("Navigate to : /home/map/ridge_trail", mLogs);

        // un point posé sur une trace passe devant elle
        Vector2 lChapel = Screen(Obj("chapel").WorldCoordinates);
        Drag(lChapel, lChapel, 0);
        // The chapel point lies on the track, and the last navigation must go to it rather than to
        // the track.
        Assert.Matches("/chapel_?$", mLogs[mLogs.Count - 1]);
    }

    [Fact]
    public void POVModule_GivesTheConfiguredPointOfViewThatTrackCentres()
    {
        Assert.True(BaseApplication.GetModule(out POVModule lPOV));
        Assert.True(lPOV.GetPosForURL("/home/map/ridge_trail", out Vector3 lPoint));
        Near(new Vector3(180, 70, 200), lPoint, 0.001f);
        // Only URLs that have a configured point of view give one; the summit has none.
        Assert.False(lPOV.GetPosForURL("/home/map/summit", out _));

        // The track's camera position for its URL is CenteringCoordsOn that point at povDistance.
        Near(Cam.CenteringCoordsOn(lPoint, Cam.povDistance), Obj("ridge_trail").GetCamPositionToViewObject("/home/map/ridge_trail"), 0.001f);
    }
}

/*
 * A Unity component that creates and drives a camera over a terrain. Each frame, Update picks a
 * behaviour from Mode: touch-driven panning and zooming, rotation from the touch centroid, or
 * placing the camera at externally written follow_Position/follow_LookPosition values. Most
 * position changes go through two guards in a fixed order: ApplyTerrainCollision keeps the camera
 * above the terrain under it, then ApplyAreaLimits pulls the map centre back inside the configured
 * polygon and eases the camera back toward the maximum-altitude plane. Coroutines animate go-to
 * moves, track alignment, orientation changes and orbits, and the alignmentCompleted and
 * animateOriCompleted flags make new requests return early while one is running. Setup must run
 * first, because it creates the Camera and stores the world used for raycasts and collisions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds the camera pose state shared between the per-frame Update and the animation coroutines
/// below.
/// </summary>
public class CameraManager : MonoBehaviour
{

	/// <summary>
	/// Read every frame by Update to choose the behaviour. SetCamMode changes it with side effects,
	/// while Setup and GoTo assign it directly.
	/// </summary>
	public CamMode Mode { get; private set; }

	/// <summary>
	/// Both defaults are overwritten in Setup with configured values times the coordinate scale.
	/// maxAltitude is compared with the absolute world y in ApplyAreaLimits, not with the height
	/// above terrain.
	/// </summary>
	public float minAltitudeAboveTerrain = 10;
	public float maxAltitude = 100;	

	/// <summary>
	/// Smoothing time passed to SmoothDamp in DampenedLookAt. SetDampeningInertia can change it.
	/// </summary>
	float dampeningSmoothTime = 0.8f;

    private Camera cam;
	private IWorldManager world;
	/// <summary>
	/// State carried between frames for SmoothDamp. Activate, ResetDampening and
	/// ResetDampeningAndTarget reset it.
	/// </summary>
	Vector3 dampenedTarget;
	Vector3 dampeningVelocity;
	/// <summary>
	/// Camera position at the last full terrain raycast in CamCenterOnMap. Because it starts at the
	/// origin and Setup places the camera at (0,20,0), early calls use the fallback plane at height
	/// zero until the camera moves far enough away.
	/// </summary>
	private Vector3 lastCamCenterPosition = Vector3.zero;
	private bool m_CubeMapNeedUpdate = true;
    /// <summary>
    /// Last position accepted by ApplyTerrainCollision. It is restored when sliding is disabled and
    /// the terrain would push the camera up.
    /// </summary>
    private Vector3 lastPosition;
    private Ray mRay;
    /// <summary>
    /// Terrain height found by the last full raycast. It sets the height of the cheaper fallback
    /// plane.
    /// </summary>
    private float lastCamCenterHeight;

    /// <summary>
    /// Position de la vue active.
    /// </summary>
    public Rect BaseRect
    {
        get;
        private set;
    }
    /// <summary>
    /// Position de la vue annexe.
    /// </summary>
    public Rect FollowRect
    {
        get;
        private set;
    }

    /// <summary>
    /// Change la rect view de la vue active immédiatement
    /// </summary>
    public Rect RectView
    {
        // Viewport fractions (0..1) used to find the centre of the active view in FollowTarget and
        // CenteringCoordsOn. Setting it does not change cam.rect.
        get;
        set;
    }

    /// <summary>
    /// Ajustement immédiat de la position de la vue :
    /// - Vue active correspond au rect passé en paramètre.
    /// - Vue annexe meme chose.
    /// </summary>
    /// <param name="view"></param>
    public void SetRectView(Rect view)
	{
        BaseRect   = view;
        FollowRect = view;
        RectView   = BaseRect;
	}
    /// <summary>
	/// BaseRect   correspond à la vue de base
	/// FollowRect correspond à la vue lors du suivi d'un objet
	/// </summary>
	/// <param name="baseRect"></param>
	/// <param name="followRect"></param>
    public void SetRectView(Rect baseRect, Rect followRect)
    {
        BaseRect   = baseRect;
        FollowRect = followRect;
        // FollowRect is only stored here. AlignWithTrackBegining copies it into RectView when it
        // starts its non-v2 animation.
        RectView   = BaseRect;
    }

    /// <summary>
    /// Active un mode de caméra. Sauf si on passe en mode FollowTarget,
    /// pTarget doit obligatoirement être nul. 
    /// On passera par FollowTarget uniquement via SelectionManager.
    /// </summary>
    /// <param name="pMode"></param>
    /// <param name="target"></param>
    public void SetCamMode(CamMode pMode, Transform pTarget = null)
    {
        // The target is replaced before the early return, so calling again with the same mode
        // still swaps the target, or clears it when pTarget is omitted.
        CurrentTarget = pTarget;

        // Skipping an unchanged mode means the dampened target is re-seeded and the rotator module
        // updated only on a real mode change.
        if (Mode == pMode)
        return;

		Mode = pMode;
		
		switch(pMode)
		{
			case CamMode.FollowTarget:
				// Seeds the dampened look point at the target so DampenedLookAt starts from it.
				// pTarget must be non-null in this mode.
				dampenedTarget = CurrentTarget.position;
			break;

			default:
			break;
		}

        // Need to update module because the rotation speed is
        // disabled for the FollowTarget mode.
        CamRotatorModule rotmod;
        // The rotator module is refreshed only when the application has one registered.
        if (BaseApplication.GetModule<CamRotatorModule>(out rotmod))
        {
            rotmod.UpdateModule();
        }
    }

    /// <summary>
    /// Viewport point at the left edge, half way up. Radius casts its ray through this point.
    /// </summary>
    private Vector3 lradiusVec = new Vector3(0, 0.5f, 0);

    /// <summary>
    /// Position de l'intersection du TOUCH_RADIUS Vector [lradiusVec] avec la surface du terrain.
    /// </summary>
    /// <returns></returns>
    public Vector3 CamCenterOnMap()
    {
        Vector3 pos = Vector3.zero;
        mRay.origin = transform.position;
        mRay.direction = transform.forward;

        // A full terrain raycast runs only after the camera has moved more than 50 m since the
        // last one; otherwise the forward ray hits a horizontal plane at the cached terrain
        // height. For example, a 30 m move uses the plane, while a 60 m move raycasts again and
        // refreshes the cache.
        if ((lastCamCenterPosition - transform.position).sqrMagnitude > 2500 /* 50 meters */)
        {
            world.RaycastOnTerrain(mRay, out pos);
            lastCamCenterPosition = transform.position;
            lastCamCenterHeight = pos.y;
        }
        else
        {
            Plane plane = new Plane(Vector3.up, new Vector3(0, lastCamCenterHeight, 0));
            float dist;
            plane.Raycast(mRay, out dist);
            pos = mRay.GetPoint(dist);
        }
        return pos;
    }

    /// <summary>
    /// distance in meters between TOUCH_RADIUS vector to camera
    /// </summary>
    /// <returns></returns>
    public float Radius()
    {
        Vector3 pos;
        world.RaycastOnTerrain(cam.ViewportPointToRay(lradiusVec), out pos);
        // Gives the ground distance from the terrain point at the left edge of the viewport to the
        // centre point under the camera's forward axis.
        return Vector3.Distance(pos, CamCenterOnMap());
    }

    /// <summary>
    /// Vérifie si l'objet est visible.
    /// </summary>
    /// <returns><c>true</c> si oui; sinon <c>false</c>.</returns>
    /// <param name="pTr">L'objet à vérifier.</param>
    public bool ObjectIsVisible(Transform pTr)
    {
        // z > 0 means the point is in front of the camera. x and y are checked against the full
        // screen size, not the camera rect, and points exactly on an edge count as not visible.
        Vector3 screenPos = cam.WorldToScreenPoint(pTr.position);
        return (screenPos.z > 0 && screenPos.x > 0 && screenPos.x < Screen.width && screenPos.y > 0 && screenPos.y < Screen.height);
    }

    public Camera GetCamera()
    {
        return this.cam;
    }

    // Use this for initialization
    public void Setup(IWorldManager w)
    {
        // BaseRect is still its default empty Rect unless SetRectView ran before Setup.
        RectView = BaseRect;
        Mode = CamMode.Basic;	
	
		cam = this.gameObject.AddComponent<Camera>();
		mRay = new Ray();

        // Starting pose: 20 units up at the origin, with the configured Euler rotation.
        this.gameObject.transform.position = new Vector3(0, 20, 0);
        this.gameObject.transform.rotation = Quaternion.Euler(Config.Camera.InitialRotation);

		cam.farClipPlane = Config.Camera.FarPlane; // Distance de rendu max
		cam.nearClipPlane= Config.Camera.NearPlane; // Distance de rendu min
		cam.rect = new Rect(0, 0, 1, 1);

        var app  = BaseApplication.GetInstance();
		// Configured distances are scaled into world units. For example, a minimum altitude of 10
		// with a scale of 2 becomes 20.
		povDistance = Config.Camera.POVDist * app.CoordSystem.Scale;
		minAltitudeAboveTerrain = Config.Camera.MinAltAboveTerrain * app.CoordSystem.Scale;
		maxAltitude = Config.Camera.MaxAltAboveTerrain * app.CoordSystem.Scale;

        dampeningVelocity = Vector3.zero;

        world = w;

        // Reference orientation, refreshed later when an orbit animation finishes or is aborted.
        baseOrientation = transform.rotation;


        // For this one template, the camera draws only in the upper half of the screen (viewport y
        // from 0.5, height 0.5).
        if (Config.Other.Template == "Valvovo")
        {
            cam.rect = new Rect(0, 0.5f, 1, 0.5f);
        }

        // fix for 2.2 resolution problem
        cam.allowMSAA = false;

        // Starts by rendering to the screen rather than to the shared render texture.
        ActivateRenderTexture3D(false);
    }

    public void ActivateRenderTexture3D(bool value)
    {
        // The chained assignment sets both the camera target and RenderTexture.active. Passing
        // false clears both to null.
        RenderTexture.active = cam.targetTexture = value ? BaseApplication.GetInstance().renderTexture3D : null;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // FollowTarget mode relies on other code keeping follow_Position and follow_LookPosition
        // current. Every mode not listed, including GoTo, AlignWithTrack and None, runs
        // MoveFromUser.
        switch (Mode)
        {
            case CamMode.FollowTarget:              
                this.FollowTarget();
                break;
            case CamMode.RotateAround:
                RotateFromUser(TouchManager.Instance.touchesCentroidDeltaPos);
                break;
            default:
                MoveFromUser();
                break;
        }

        float camStep = 1f;

        if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
        {
            // Holding Control makes each arrow step 5 degrees instead of 1.
            camStep = 5.0f;
        }

        BaseApplication ba = BaseApplication.GetInstance();

        // GetKeyDown gives one step per key press. Up and down pitch around the local X axis. Left
        // and right orbit through the application's CameraMgr rather than through this instance
        // directly.
        if (Input.GetKeyDown(KeyCode.UpArrow)) {
            this.cam.transform.Rotate(Vector3.right, -camStep, Space.Self);
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow)) {
            this.cam.transform.Rotate(Vector3.right, camStep, Space.Self);
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow)) {
            ba.CameraMgr.RotateCamAround(-camStep);
        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow)) {
            ba.CameraMgr.RotateCamAround(camStep);
        }

        // While Shift is held, arrows also rotate on every frame the key stays down, by a tenth of
        // the step: 0.1°, or 0.5° with Control. On the press frame, this adds to the single step
        // above.
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) {

            camStep = camStep / 10f;

            if (Input.GetKey(KeyCode.UpArrow)) {
                this.cam.transform.Rotate(Vector3.right, -camStep, Space.Self);
            }
            else if (Input.GetKey(KeyCode.DownArrow)) {
                this.cam.transform.Rotate(Vector3.right, camStep, Space.Self);
            }
            else if (Input.GetKey(KeyCode.RightArrow)) {
                ba.CameraMgr.RotateCamAround(-camStep);
            }
            else if (Input.GetKey(KeyCode.LeftArrow)) {
                ba.CameraMgr.RotateCamAround(camStep);
            }
        }
    }

    /// <summary>
    /// mCurrentGrabDelta is a smoothed zoom speed kept between frames. targetZoom keeps the last
    /// pinch point, so the decaying speed still moves toward it after the gesture ends.
    /// </summary>
    float mCurrentGrabDelta;
    Vector3 targetZoom;

    /// <summary>
    /// Interprétation des gestes utilisateur pour manipuler la caméra.
    /// </summary>
    public void MoveFromUser()
    {
        // Without a TouchManager instance, the camera does not move from gestures.
        TouchManager tm = TouchManager.Instance;
        if (tm == null)
            return;

        // Mouvements de la caméra
        this.Translate(-tm.projectedDeltaPos, Space.World);

        // Zoom
        float zoomFactor = ((transform.position.y - minAltitudeAboveTerrain) / (maxAltitude - minAltitudeAboveTerrain));

        // Zoom speed grows with altitude. At the minimum altitude the ratio 0 gives (0.25·2)² =
        // 0.25, clamped to 1; half way gives 1.5² = 2.25; at the maximum, 2.5² = 6.25 is clamped
        // to 5.
        zoomFactor = (zoomFactor + 0.25f) * 2.0f;
        zoomFactor = Mathf.Clamp(zoomFactor * zoomFactor, 1, 5);

        if (tm.grabDeltaRadius != 0) {
			targetZoom = tm.zoomTargetPos;
			// During a pinch, the speed moves half way each frame toward radius·0.05·zoomFactor.
			// After release, it decays by 10% per frame.
			mCurrentGrabDelta = Mathf.Lerp(mCurrentGrabDelta, (tm.grabDeltaRadius * 0.05f * zoomFactor), 0.5f);
		}
		else {
            mCurrentGrabDelta = Mathf.Lerp(mCurrentGrabDelta, 0, 0.1f);
		}
		// With sliding disabled, a zoom step that the terrain would push up is reverted to
		// lastPosition. If targetZoom equals the current position, the normalized direction is
		// zero and nothing moves.
		Translate((targetZoom - GetPos()).normalized * mCurrentGrabDelta, Space.World, false);
    }
	
	/// <summary>
	/// Active la camera active
	/// </summary>
	public void Activate()
	{
		gameObject.SetActive(true);
        // Clearing the dampening state means the first DampenedLookAt after activation starts from
        // rest.
        dampeningVelocity = Vector3.zero;
        dampenedTarget = Vector3.zero;
	}
	/// <summary>
	/// Désactive la camera active
	/// </summary>
	public void Deactivate()
	{
		gameObject.SetActive(false);		
        dampeningVelocity = Vector3.zero;
    }

    /// <summary>
    /// Delegates on camera's ScreenPointToRay
    /// </summary>
    /// <param name="xyz"></param>
    /// <returns></returns>
    public Ray ScreenPointToRay(Vector3 position)
    {
        return cam.ScreenPointToRay(position);
    }

    /// <summary>
    /// Delegates on camera's WorldToScreenPoint
    /// </summary>
    /// <param name="xyz"></param>
    /// <returns></returns>
    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        return cam.WorldToScreenPoint(position);
    }

#region TRANSFORM
    /// <summary>
    /// l'appareil photo ne peut pas traverser le terrain (je veux dire le globe !)
    /// </summary>
    private void ApplyTerrainCollision(float altitudeAboveTerrain, bool allowSlinding = true)
    {
        // collision plan altitude min
        if (world != null)
        {
            // Without a world, collision does nothing, and lastPosition is not updated either.
            float terrainAlt = world.GetTerrainAltitudeUnder(transform.position);

            // The shortfall below the required clearance, or zero when the camera is already high
            // enough.
            float deltaY = Mathf.Max(terrainAlt + altitudeAboveTerrain - transform.position.y, 0);

            // The camera slides back above the terrain progressively.
            float slidingFactor = 0.05f;
            // Secutiry if the camera gets below terrain
            float securityAltitude = 0.5f;
            // The camera rises by 5% of the shortfall per call but never stays below 0.5 above the
            // terrain. With terrain 100 and clearance 10: at 102 it rises to 102.4; at 99 it jumps
            // to 100.5.
            float newPosY = Mathf.Max(terrainAlt + securityAltitude, transform.position.y + deltaY * slidingFactor);

            // When the camera is already high enough, newPosY equals its y, so the revert only
            // triggers on an upward correction.
            if (!allowSlinding && transform.position.y < newPosY)
            {
                transform.position = lastPosition;
            }
            else
            {
                transform.position = new Vector3(transform.position.x, newPosY, transform.position.z);
            }

            lastPosition = transform.position;
        }
    }

    /// <summary>
    /// Crossing state for the maximum-altitude plane: the direction of the translate that crossed
    /// it and the crossing point. positionBeforeLastTranslate is written only by Translate, so
    /// other callers compare against the last translate's start.
    /// </summary>
    Vector3 intersectionWithMaxAltitudePlaneVelocity = Vector3.zero;
	Vector3 positionBeforeLastTranslate = Vector3.zero;
	Vector3? intersectionWithMaxAltitudePlane = null;

    /// <summary>
    /// Gardes-fous de la caméra.
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    private void ApplyAreaLimits()
    {
        Vector3 correctedPosition = transform.position;

        var lLimits = Config.Camera.Limits;

        // NE PAS toucher
        // Evite les limites fictives de la carte.
        Vector3 correctedPositionDelta = Vector3.zero;

        // InsideShape receives every configured polygon, but only the first one, and only when it
        // has more than 4 points, is used for the containment test and the nearest-point
        // pull-back.
        if(lLimits.Count != 0)
        {
            if (lLimits[0].Count > 4)
            {
                Vector3 centerPosition = CamCenterOnMap();
                bool lInsideOk = Geometry.InsideShape(centerPosition, lLimits, false);
                if (!lInsideOk)
                {
                    // The offset from the map centre to the nearest boundary point has its height
                    // removed, so the camera shifts horizontally until its centre point lies on
                    // the boundary.
                    Vector3 farPoint = Mathfx.GetNearestPoint(centerPosition, lLimits[0].ToArray(), out float subDist) - centerPosition;
                    farPoint.y = 0;
                    correctedPosition += farPoint;
                }
            }
        }

        // NE PAS toucher
        // Altitude max.
        if (correctedPosition.y > maxAltitude)
        {
            // The direction and crossing point are recorded only when the previous position was at
            // or below the limit. Later calls while still above reuse them.
            if (positionBeforeLastTranslate.y <= maxAltitude)
            {
                intersectionWithMaxAltitudePlaneVelocity = correctedPosition - positionBeforeLastTranslate;
                intersectionWithMaxAltitudePlane = Geometry.GetRayPlaneIntersectionPoint(Vector3.up * maxAltitude, Vector3.up, correctedPosition, intersectionWithMaxAltitudePlaneVelocity.normalized);
            }

            // If the camera was already above the limit without a recorded crossing, no pull-back
            // happens.
            if (intersectionWithMaxAltitudePlane.HasValue)
            {
                // Bring the camera back to the max altitude plane
                float distToIntersection = (intersectionWithMaxAltitudePlane.Value - correctedPosition).magnitude;

                float factor = 0.15f;// clamped in [0,1]
                // Each call pulls back 15% of the distance to the crossing point along the
                // crossing direction. For example, 10 units past the point gives a 1.5 unit
                // pull-back, which is subtracted below.
                correctedPositionDelta = intersectionWithMaxAltitudePlaneVelocity.normalized * distToIntersection * Mathf.Clamp(factor, 0, 1);
            }
        }

        // ..and translate back as quick as possible
        transform.position = correctedPosition - correctedPositionDelta;
    }
#endregion

    /// <summary>
    /// Raccourci pour récupérer la position de la caméra.
    /// </summary>
    /// <returns></returns>
    public Vector3 GetPos()
	{
		return transform.position;
	}
	
	public Quaternion GetRot()
	{
		return transform.rotation;
	}

	public void SetPos(Vector3 position)
	{
		// Sets the position, then applies terrain collision with sliding, then the area limits.
		this.transform.position = position;
        // Collision with world terrain
        this.ApplyTerrainCollision(minAltitudeAboveTerrain);
        this.ApplyAreaLimits();
    }

    public void Translate(Vector3 translation, Space relativeTo = Space.World, bool allowSliding = true)
	{
		positionBeforeLastTranslate = transform.position;

		transform.Translate(translation, relativeTo);
        // Only 80% of the requested move is kept. For example, a 10 unit translation moves the
        // camera 8 units. The start is recorded first for the altitude-crossing logic.
        transform.position = Vector3.Lerp(this.positionBeforeLastTranslate, this.transform.position, 0.8f);

        // Collision with world terrain
        this.ApplyTerrainCollision(minAltitudeAboveTerrain, allowSliding);

        // Gardes-fous de la caméra
        this.ApplyAreaLimits();
    }

	/// <summary>
	/// Written only by SetFollowSpeed.
	/// </summary>
	public float TargetFollowDistance { get; set; }

	/// <summary>
	/// Set the distance between the satellite and the earth.
	/// </summary>
	public void SetFollowSpeed(int speed)
	{
		// Speeds 1, 2, 4, 8 and 16 map to 200, 250, 300, 400 and 600 units times the scale. Any
		// other value leaves the previous distance unchanged.
		switch(speed)
		{
			case 1:
                TargetFollowDistance = 200f * BaseApplication.GetInstance().CoordSystem.Scale;
				break;
			case 2:
                TargetFollowDistance = 250f * BaseApplication.GetInstance().CoordSystem.Scale;
				break;
			case 4:
                TargetFollowDistance = 300f * BaseApplication.GetInstance().CoordSystem.Scale;
                break;
			case 8:
                TargetFollowDistance = 400f * BaseApplication.GetInstance().CoordSystem.Scale;
				break;
			case 16:
                TargetFollowDistance = 600f * BaseApplication.GetInstance().CoordSystem.Scale;
				break;
			default:
				break;
		}
	}

    public void ForwardTranslate(float zoomValue, bool allowSlinding = true)
    {
        // Moves along the camera forward by the full amount; unlike Translate, there is no 80%
        // damping. Positive values move forward.
        transform.Translate(this.transform.forward * zoomValue, Space.World);
        // Collision with world terrain
        this.ApplyTerrainCollision(minAltitudeAboveTerrain, allowSlinding);

        // Gardes-fous de la caméra
        this.ApplyAreaLimits();
    }

    public void SetRot(Quaternion q)
	{
		transform.rotation = q;
	}

	public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
	{
		transform.Rotate(axis, angle, relativeTo);
	}

    Coroutine rotAroundAnimationCoroutine;
    bool rotate;

    public void DoAnimateRotation(Vector3 center, Vector3 axis, float angle, float duration, Space relativeTo = Space.Self)
    {
        // Requests made while another such rotation runs, or outside Basic mode, are ignored
        // rather than queued.
        if (!rotate && Mode == CamMode.Basic)
        {
            rotate = true;
            StartCoroutine(AnimatingRotation(center, axis, angle, duration, relativeTo));
        }
    }

    public void RotateCamAround(float angle)
    {
        // Orbits around world up through the map centre point, which may come from the cached
        // plane rather than a fresh raycast.
        transform.RotateAround(CamCenterOnMap(), Vector3.up, angle);
        this.ApplyTerrainCollision(minAltitudeAboveTerrain, true);
        this.ApplyAreaLimits();
    }

    private IEnumerator AnimatingRotation(Vector3 center, Vector3 axis, float angle, float duration, Space relativeTo = Space.Self)
	{
		float aLerpCoefficient = 0f;

        float startTime = Time.time;

        Quaternion startRotation = transform.rotation;
        Vector3 startPosition = transform.position;

        // The end pose is found by doing the full rotation once and then restoring the start pose.
        transform.RotateAround(center, axis, angle);

        Quaternion endRotation = transform.rotation;
        Vector3 endPosition = transform.position;

        transform.rotation = startRotation;
        transform.position = startPosition;

        while(aLerpCoefficient < 1)
        {
            aLerpCoefficient = (Time.time - startTime) / duration;

            // Each frame restarts from the start pose and applies the fraction of the angle, so
            // steps do not accumulate. Mathf.Min stops overshoot on the last frame.
            transform.rotation = startRotation;
            transform.position = startPosition;

            transform.RotateAround(center, axis, angle * Mathf.Min(1,aLerpCoefficient));

            // During this animation only the area limits apply, not terrain collision.
            this.ApplyAreaLimits();

            yield return null;
        }
        // Snaps to the precomputed end pose, then applies the limits once more.
        transform.rotation = endRotation;
		transform.position = endPosition;

        // Gardes-fous de la caméra
        this.ApplyAreaLimits();

        // Clearing the flag lets DoAnimateRotation start another rotation.
        rotate = false;
    }

	public void LookAt(Vector3 target)
	{
		transform.LookAt(target);
	}

    public void DampenedLookAt(Vector3 target)
    {
        // This must be called every frame for the look point to converge. With the default 0.8
        // smoothing time, the point lags the target by roughly that long.
        dampenedTarget = Vector3.SmoothDamp(dampenedTarget, target, ref dampeningVelocity, dampeningSmoothTime);
        this.LookAt(dampenedTarget);
    }

    public Vector3 GetDampeningVelocity()
    {
        return dampeningVelocity;
    }

    public void ResetDampening()
    {
        dampeningVelocity = Vector3.zero;
    }

    public void ResetDampeningAndTarget(Vector3 newTarget)
    {
        dampeningVelocity = Vector3.zero;
        // Jumps the look point straight to newTarget with no residual motion.
        dampenedTarget = newTarget;
    }

    public void SetDampeningInertia(float value)
    {
        this.dampeningSmoothTime = value;
    }

    Vector2 velocityRotation;
    Vector2 rotationDriver;
    /// <summary>
    /// Smoothing time for the rotation SmoothDamp.
    /// </summary>
    float latencyRotation = 0.2f;

    public void RotateFromUser(Vector2 deltaScreenPosition)
    {
        if (Mode == CamMode.RotateAround)
        {
            this.rotationDriver = Vector2.SmoothDamp(this.rotationDriver, deltaScreenPosition * 0.1f, ref velocityRotation, latencyRotation, Mathf.Infinity, Time.deltaTime);

            this.rotationDriver = deltaScreenPosition * 0.1f;
            this.Rotate(Vector3.up, -rotationDriver.x, Space.World);

            // The screen delta is scaled by 0.1, so a 20 px drag gives 2°. Pitch applies only if
            // the resulting Euler X is below 70 or above 300. For example, 65 + 2 = 67 is allowed,
            // while 69 + 3 = 72 is rejected.
            float newEulerX = this.cam.transform.eulerAngles.x + rotationDriver.y;
            if (newEulerX < 70 || newEulerX > 300)
                this.Rotate(Vector3.right, rotationDriver.y);
        }
    }

    /// <summary>
    /// SetCamMode and AlignWithTrackBegining write it. FollowTarget itself positions from
    /// follow_Position and follow_LookPosition.
    /// </summary>
    public Transform CurrentTarget
    {
        get { return mCurrentTarget; }
        set { mCurrentTarget = value; }
    } Transform mCurrentTarget;

    /// <summary>
    /// Public follow pose written by other code and read by FollowTarget on every call.
    /// </summary>
    public Vector3 follow_LookPosition;
    public Vector3 follow_Position;
    Vector3 positionVelocity = Vector3.zero;
    public float smoothFactor = 0.2f;
    /// <summary>
    /// False while _AnimateOri or _AnimateRotAround runs; AnimateRotAround returns early while it
    /// is false. alignmentCompleted is false during _GoTo and _AlignWithTrackBegining, which makes
    /// both GoTo overloads and AlignWithTrackBegining return early.
    /// </summary>
    public bool animateOriCompleted = true;
    public bool alignmentCompleted = true;

    /// <summary>
    /// Suit le déplacement de l'objet en orientant la caméra sur la cible.
    /// </summary>
    /// <param name="smooth">Si <c>true</c>, la caméra glissera dessus.</param>
    public void FollowTarget(bool smooth = true)
    {
        // Both branches build the exact pose: place the camera at follow_Position, look at
        // follow_LookPosition, then shift so the look point sits at the centre of RectView. The
        // smooth branch then blends from the previous pose by Time.smoothDeltaTime, about 1.6% per
        // frame for position and 1.1% for rotation at 60 fps.
        if (smooth)
        {
            Vector3 lLastPos = transform.position;
            Quaternion lLastRot = transform.rotation;

            transform.position = follow_Position;
            transform.LookAt(follow_LookPosition);

            positionVelocity = Vector3.zero;

            // The centre of RectView in viewport units. For example, RectView (0,0,0.5,1) gives
            // (0.25,0.5).
            Vector3 screenCenter = new Vector3(this.RectView.x + this.RectView.width / 2, this.RectView.y + this.RectView.height / 2, 0);
            Ray ray = cam.ViewportPointToRay(screenCenter);
            // The point on that ray at the same distance as the look point. Because the rotation
            // is unchanged, adding the difference moves that point exactly onto the look point.
            Vector3 targetPositionBasedOnScreenCenter = ray.GetPoint((follow_LookPosition - transform.position).magnitude);

            transform.position += follow_LookPosition - targetPositionBasedOnScreenCenter;

            transform.position = Vector3.Slerp(lLastPos, transform.position, Time.smoothDeltaTime);
            transform.rotation = Quaternion.Slerp(lLastRot, transform.rotation, Time.smoothDeltaTime / 1.5f);
        }
        else
        {
            transform.position = follow_Position;
            transform.LookAt(follow_LookPosition);

            positionVelocity = Vector3.zero;

            Vector3 screenCenter = new Vector3(this.RectView.x + this.RectView.width / 2, this.RectView.y + this.RectView.height / 2, 0);
            Ray ray = cam.ViewportPointToRay(screenCenter);
            Vector3 targetPositionBasedOnScreenCenter = ray.GetPoint((follow_LookPosition - transform.position).magnitude);

            transform.position += this.follow_LookPosition - targetPositionBasedOnScreenCenter;
        }
        // Uses a clearance of 1 unit instead of minAltitudeAboveTerrain, with sliding allowed.
        this.ApplyTerrainCollision(1);
    }

    /// <summary>
    /// Animate satellite orientation animation.
    /// </summary>
    /// <param name="sourceOri">Source ori.</param>
    /// <param name="targetOri">Target ori.</param>
    /// <param name="duration">Duration.</param>
    public void AnimateOri(Quaternion sourceOri, Quaternion targetOri, float duration)
    {
        StartCoroutine(_AnimateOri(sourceOri, targetOri, duration));
    }

    public Quaternion baseOrientation;
    public float povDistance;

    IEnumerator _AnimateOri(Quaternion sourceOri, Quaternion targetOri, float duration)
    {
        this.animateOriCompleted = false;
        float animationFrac = 0;

        // The loop runs one frame past the duration so the final Slerp parameter reaches at least
        // 1. Slerp clamps it, which lands exactly on targetOri.
        while (animationFrac <= duration + Time.deltaTime)
        {
            transform.rotation = Quaternion.Slerp(sourceOri, targetOri, animationFrac / duration);
            animationFrac += Time.deltaTime;
            yield return null;
        }

        this.animateOriCompleted = true;
    }

    /// <summary>
    /// Centering camera axis onto a position.
    /// </summary>
    public Vector3 CenteringCoordsOn(Vector3 pt, float lDist = 0)
    {
        // Returns a position and does not move the camera. It casts a ray through the centre of
        // RectView, takes the point lDist along it, and shifts the current position so that point
        // coincides with pt. An lDist of 0 means minAltitudeAboveTerrain.
        Vector3 newCoords = transform.position;

        // Converts RectView to pixels inside the camera's pixel rect. For example, pixelRect
        // 1920×1080 with RectView (0.5,0,0.5,1) gives (960,0,960,1080), centred at (1440,540).
        Rect screenRect = new Rect(cam.pixelRect.x + RectView.x * cam.pixelWidth, cam.pixelRect.y + RectView.y * cam.pixelHeight, RectView.width * cam.pixelWidth, RectView.height * cam.pixelHeight);
        Ray centerRay = ScreenPointToRay(screenRect.center);

        if (lDist == 0)
            lDist = minAltitudeAboveTerrain;

        Vector3 centerTouched = centerRay.origin + centerRay.direction * lDist;

        Vector3 residual = pt - centerTouched;

        newCoords += residual;

        return newCoords;
    }

    /// <summary>
    /// Centering camera axis onto a position.
    /// </summary>
    public Vector3 CenteringCoordsOn(List<Vector3> pts)
    {
        return CenteringCoordsOn(pts.ToArray());
    }

    public Vector3 CenteringCoordsOn(Vector3[] pts)
    {
        Vector3 newPosition = transform.position;

        // With no points, the current position is returned unchanged.
        if (pts.Length == 0)
            return newPosition;

        Rect screenRect = new Rect(cam.pixelRect.x + RectView.x * cam.pixelWidth, cam.pixelRect.y + RectView.y * cam.pixelHeight, RectView.width * cam.pixelWidth, RectView.height * cam.pixelHeight);

        // on calcule les positions extremales du terrain pour savoir où poser la camera.

        Ray topCenterScreen = cam.ScreenPointToRay(new Vector3(screenRect.center.x, screenRect.yMin, 0));
        // These rays pass through the middle of each edge of the RectView area. In screen space,
        // yMin is the lower edge and yMax the upper one.
        Ray bottomCenterScreen = cam.ScreenPointToRay(new Vector3(screenRect.center.x, screenRect.yMax, 0));
        Ray leftCenterScreen = cam.ScreenPointToRay(new Vector3(screenRect.xMin, screenRect.center.y, 0));
        Ray rightCenterScreen = cam.ScreenPointToRay(new Vector3(screenRect.xMax, screenRect.center.y, 0));

        Vector3 topFrustum = topCenterScreen.direction;
        Vector3 bottomFrustum = bottomCenterScreen.direction;
        Vector3 leftFrustum = leftCenterScreen.direction;
        Vector3 rightFrustum = rightCenterScreen.direction;

        float minY = float.MinValue;
        float maxY = float.MinValue;
        float minX = float.MinValue;
        float maxX = float.MinValue;
        Vector3 minYPosition = Vector3.zero;
        Vector3 maxYPosition = Vector3.zero;
        Vector3 minXPosition = Vector3.zero;
        Vector3 maxXPosition = Vector3.zero;

        Vector3 camPosition = transform.position;

        // projection des cotés utiles de l'écran sur le plan de l'écran ( X camera et Y camera)
        Vector3 leftPlane = Vector3.Cross(leftFrustum, transform.up).normalized;
        // Each vector is perpendicular to one edge ray and points outward from that side of the
        // view: left, right, up (from the yMax ray) and down (from the yMin ray).
        Vector3 rightPlane = -Vector3.Cross(rightFrustum, transform.up).normalized;
        Vector3 topPlane = Vector3.Cross(bottomFrustum, transform.right).normalized;
        Vector3 bottomPlane = -Vector3.Cross(topFrustum, transform.right).normalized;

        for (int i = 0; i < pts.Length; i++)
        {
            float leftPosValue = Vector3.Dot(pts[i] - camPosition, leftPlane);
            float rightPosValue = Vector3.Dot(pts[i] - camPosition, rightPlane);
            float topPosValue = Vector3.Dot(pts[i] - camPosition, topPlane);
            float bottomPosValue = Vector3.Dot(pts[i] - camPosition, bottomPlane);
            // For each side, the loop keeps the point with the largest dot product, the one
            // reaching farthest out that side. minY and maxY hold the left and right extremes;
            // maxX and minX hold the upper and lower ones.
            if (leftPosValue > minY)
            {
                minY = leftPosValue;
                minYPosition = pts[i];
            }
            if (rightPosValue > maxY)
            {
                maxY = rightPosValue;
                maxYPosition = pts[i];
            }
            if (topPosValue > maxX)
            {
                maxX = topPosValue;
                maxXPosition = pts[i];
            }
            if (bottomPosValue > minX)
            {
                minX = bottomPosValue;
                minXPosition = pts[i];
            }
        }

        Vector3 lastMiddlePoint = (maxXPosition + minXPosition) * 0.5f;

        // determine newPosition
        Vector3 minYLocal = transform.InverseTransformPoint(minYPosition);
        // Lines are drawn through the left and right extreme points, backwards along their edge
        // rays, flattened into the camera's local x-z plane. Their intersection from
        // Geometry.GetIntersectionVector3, mapped back to world space, is the candidate position.
        Vector3 minYForwardLocal = transform.InverseTransformPoint(minYPosition - leftFrustum * 10000.0f);
        Vector3 maxYLocal = transform.InverseTransformPoint(maxYPosition);
        Vector3 maxYForwardLocal = transform.InverseTransformPoint(maxYPosition - rightFrustum * 10000.0f);

        minYLocal = new Vector3(minYLocal.x, 0, minYLocal.z);
        minYForwardLocal = new Vector3(minYForwardLocal.x, 0, minYForwardLocal.z);
        maxYLocal = new Vector3(maxYLocal.x, 0, maxYLocal.z);
        maxYForwardLocal = new Vector3(maxYForwardLocal.x, 0, maxYForwardLocal.z);
        Vector3 newPositionAlignedOnBorders = Geometry.GetIntersectionVector3(minYLocal, minYForwardLocal, maxYLocal, maxYForwardLocal);

        newPositionAlignedOnBorders = transform.TransformPoint(newPositionAlignedOnBorders);

        // correct y position to the middle top position of the final bounds displayed (z aligned)
        {
            // A plane containing camera right and the lower edge ray passes through the lowest
            // extreme point. The candidate slides along camera up onto it, and the rays start
            // 10000 units below so the hit lies ahead of them.
            Vector3 normalPlaneX = Vector3.Cross(transform.right, -topFrustum).normalized;
            Plane planeX = new Plane(normalPlaneX, minXPosition);
            Ray wRayUp = new Ray(newPositionAlignedOnBorders - transform.up * 10000, transform.up);
            Vector3 newPositionCorrected = newPositionAlignedOnBorders;

            float enterX;
            if (planeX.Raycast(wRayUp, out enterX))
            {
                newPositionCorrected = wRayUp.GetPoint(enterX);

                Plane project = new Plane(transform.up, lastMiddlePoint);

                Ray wRayUp2 = new Ray(newPositionCorrected - transform.up * 10000, transform.up);
                float enterProject;
                if(project.Raycast(wRayUp2, out enterProject))
                {
                    Vector3 projectedPos = wRayUp2.GetPoint(enterProject);
                    // If the corrected position lies above the horizontal-to-camera plane through
                    // the midpoint of the upper and lower extremes, it is lowered to that plane.
                    // If either raycast misses, the earlier value is kept.
                    if (Vector3.Dot(newPositionCorrected - projectedPos, transform.up) > 0)
                    {
                        newPositionCorrected = projectedPos;
                    }
                }
            }
            newPositionAlignedOnBorders = newPositionCorrected;
        }

        newPosition = newPositionAlignedOnBorders;

        return newPosition;
    }

    /// <summary>
    /// Align Satellite on almanach position.
    /// </summary>
    /// <param name="target">Target.</param>
    public void AlignWithTrackBegining(Transform target, bool v2 = false)
    {
        // Return if an align animation is running
        if (!this.alignmentCompleted)
            return;

        // SetCamMode clears CurrentTarget here, so the target is assigned again below.
        this.SetCamMode(CamMode.AlignWithTrack);

        savePosTrackBegining = transform.position;
        saveRotTrackBegining = transform.rotation;

        this.CurrentTarget = target;
        // Runs FollowTarget instantly to compute the destination pose from the current follow
        // fields, then restores the saved pose so the animation starts from it.
        this.FollowTarget(false);

        Vector3 tgtPos = transform.position;
        Quaternion tgtRot = transform.rotation;

        transform.position = savePosTrackBegining;
        transform.rotation = saveRotTrackBegining;

        // Sinon, nous lançons l'animation.
        if (!v2)
        {
            this.RectView = FollowRect;
            // Over 2 seconds with nextMode None, so Mode stays AlignWithTrack afterwards, and
            // without the height arc.
            StartCoroutine(_GoTo(tgtPos, tgtRot, 2f, CamMode.None, false, false));
        }
        else
        {
            this.StartCoroutine(_AlignWithTrackBegining(tgtPos, tgtRot, 3));
        }
    }

    private Vector3 savePosTrackBegining;
    private Quaternion saveRotTrackBegining;

    private IEnumerator _AlignWithTrackBegining(Vector3 tgtPos, Quaternion tgtRot, float duration)
    {
        alignmentCompleted = false;

        float aLerpCoefficient = 0f;
        float startTime = Time.time;

        Vector3 lStartPos = this.transform.position;
        Quaternion saveRotation = this.transform.rotation;
        float angle = Quaternion.Angle(saveRotation, tgtRot);

        // The 3 second base grows with the turn angle: a 180° turn takes 6 s, while 90° or less
        // stays at 3 s.
        duration = duration * Mathf.Max(1, angle / 90f);

        // find middle position
        GameObject fake = new GameObject("fake");
        fake.transform.position = tgtPos;
        fake.transform.rotation = tgtRot;

        float dist = (lStartPos - tgtPos).magnitude;
        Vector3 lMiddlePosition = fake.transform.position - fake.transform.forward * dist;

        GameObject.Destroy(fake);

        Quaternion startRotation = this.transform.rotation;
        while (aLerpCoefficient <= 1)
        {
            aLerpCoefficient = (Time.time - startTime) / (duration);

            // In the first half, the camera moves toward the middle point while turning toward
            // tgtPos, and saveRotation records the rotation reached. In the second half, it moves
            // to the target while turning from saveRotation to tgtRot.
            if (aLerpCoefficient < 0.5f)
            {
        		transform.position = Mathfx.Hermite(lStartPos, lMiddlePosition, aLerpCoefficient * 2f);
                startRotation = this.transform.rotation;
                this.LookAt(tgtPos);
                transform.rotation = Quaternion.Lerp(startRotation, transform.rotation, aLerpCoefficient * 2f);
                saveRotation = this.transform.rotation;
            }
            else
            {

                transform.position = Mathfx.Hermite(lMiddlePosition, tgtPos, (aLerpCoefficient - 0.5f) * 2f);
                transform.rotation = Quaternion.Lerp(saveRotation, tgtRot, (aLerpCoefficient - 0.5f) * 2f);
            }
            yield return null;
        }
        // Snaps to the exact target pose after the last interpolated frame.
        transform.position = tgtPos;
        transform.rotation = tgtRot;

        alignmentCompleted = true;
    }

    #region COROUTINE_GOTO
    /// <summary>
    /// Go To a new position with orientation unchanged.
    /// </summary>
    public void GoTo(Vector3 tgtPos, bool pSlerp, CamMode nextMode = CamMode.None, bool resetInitialRotation = false)
    {
        // Return if an align animation is running
        if (!alignmentCompleted)
            return;

        // Keeps the current rotation as the destination rotation.
        this.GoTo(tgtPos, transform.rotation, pSlerp, nextMode, resetInitialRotation);
    }

    /// <summary>
    /// Go To a new position with a new orientation (POV).
    /// </summary>
    public void GoTo(Vector3 tgtPos, Quaternion tgtRot, bool pSlerp, CamMode nextMode = CamMode.None, bool resetInitialRotation = false)
    {
        // Return if an align animation is running
        if (!alignmentCompleted)
            return;

        // Assigned directly, so CurrentTarget and the rotator module are left untouched.
        Mode = CamMode.GoTo;

        if (world != null)
        {
            lastPosition = transform.position;
            var terrainAlt = world.GetTerrainAltitudeUnder(tgtPos);

            terrainAlt += minAltitudeAboveTerrain;
            // A target below the required clearance is pulled back along the current forward by
            // twice the deficit, which raises it when the camera looks downward. For example,
            // terrain 50 and clearance 10 with target y 55 moves the target 10 units back.
            if (terrainAlt > tgtPos.y)
            {
                tgtPos -= transform.forward * (terrainAlt - tgtPos.y) * 2.0f;
            }
        }
        StartCoroutine(_GoTo(tgtPos, tgtRot, 1, nextMode, pSlerp, resetInitialRotation));
    }

    private IEnumerator _GoTo(Vector3 tgtPos, Quaternion tgtRot, float duration, CamMode nextMode, bool pSlerp, bool resetInitialRotation)
    {
        alignmentCompleted = false;

        float aLerpCoefficient = 0f;
        float startTime = Time.time;
        Vector3 lStartPos = this.transform.position;
        Quaternion lStartRot = this.transform.rotation;

        float startY = lStartPos.y;
		float endY = tgtPos.y;

        // Height of the arc's apex when pSlerp is set. For example, start 100, end 80 and a
        // distance of 400 give 200. It is never below the end height.
        float topY = startY + Vector3.Distance(lStartPos, tgtPos) / 4;
		topY= System.Math.Max(topY, endY);

		while (aLerpCoefficient <= 1)
        {
			aLerpCoefficient = (Time.time - startTime) / (duration);
            Vector3 convexPos = Mathfx.Hermite(lStartPos, tgtPos, aLerpCoefficient);
            transform.rotation = Quaternion.Lerp(lStartRot, tgtRot, aLerpCoefficient);

            if (pSlerp)
            {
                if (aLerpCoefficient < 0.5f)
                {
                    // With pSlerp, height rises to topY during the first half and descends to endY
                    // during the second, while x and z follow the straight Hermite path.
                    convexPos.y = Mathfx.Hermite(startY, topY, aLerpCoefficient * 2f);
                }
                else
                {
                    convexPos.y = Mathfx.Hermite(topY, endY, (aLerpCoefficient - 0.5f) * 2f);
                }
            }
			transform.position = convexPos;

            yield return null;

            // Gardes-fous de la caméra
            ApplyAreaLimits();
            this.ApplyTerrainCollision(minAltitudeAboveTerrain);
        }

        // Snaps to the exact target after the loop.
        transform.position = tgtPos;
        transform.rotation = tgtRot;

        // With None, Mode keeps whatever was current, such as GoTo. Otherwise SetCamMode is called
        // without a target.
        if (nextMode != CamMode.None)
        {
            this.SetCamMode(nextMode);
        }

        // The flag is cleared before the optional reorientation, so a new GoTo can start while
        // that orbit runs.
        alignmentCompleted = true;

        if (resetInitialRotation)
        {
            // The yaw difference, about world up, between the configured initial heading and the
            // flattened current forward is computed by Utils.AngleOffAroundAxis and undone by a
            // 0.3 s orbit.
            Vector3 initialForward = Quaternion.Euler(0, Config.Camera.InitialRotation.y, 0) * Vector3.forward;
            Vector3 currForward = this.transform.forward;
            currForward.y = 0;
            float lAngle = Utils.AngleOffAroundAxis(initialForward, currForward, Vector3.up);
            this.AnimateRotAround(lAngle, 0.3f);
        }
    }
    public void GetPositionToSeeAllPoints(Vector3[] points, out Vector3 oPosition, Quaternion oRotation)
    {
        oPosition = transform.position;
        oRotation = transform.rotation;
    }

    public void AnimateRotAround(float totalAngle, float duration)
    {
        // Requests made while an orientation or orbit animation runs are ignored.
        if (!animateOriCompleted)
            return;

        Ray lRay = cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        // The pivot is the terrain point under the viewport centre. If the raycast misses, nothing
        // starts.
        if(world.RaycastOnTerrain(lRay, out Vector3 pivot))
        {
            rotAroundAnimationCoroutine = StartCoroutine(_AnimateRotAround(pivot, totalAngle, duration));
        }
    }

    public void AbortRotAroundAnimation()
    {
        // Acts only on an orbit started by AnimateRotAround, not on _AnimateOri. Like normal
        // completion, it records the current rotation as baseOrientation.
        if(!animateOriCompleted && rotAroundAnimationCoroutine != null)
        {
            this.StopCoroutine(rotAroundAnimationCoroutine);
            rotAroundAnimationCoroutine = null;
            this.baseOrientation = this.cam.transform.rotation;
            this.animateOriCompleted = true;
        }
    }

    IEnumerator _AnimateRotAround(Vector3 pivot, float totalAngle, float duration)
    {
        animateOriCompleted = false;
        float animationFrac = 0;
        float absTotalAngle = Mathf.Abs(totalAngle);
        // Base speed is the total angle over the duration, but at least 20°/s. For example, 90°
        // over 0.3 s gives 300°/s, and 4° over 1 s gives 20°/s.
        float anglePerSec = Mathf.Max(absTotalAngle / duration, 20);
        float cumulAngle = 0;

        while (cumulAngle < absTotalAngle)
        {
            // The speed profile peaks in the middle of the turn. For a 90° total at the start,
            // max(0,10) = 10 gives |45 − 10| / 90 · 0.5 ≈ 0.19, so the factor is 0.81; at 45° the
            // factor is 1. It never falls below 0.1.
            float deltaAngle = anglePerSec * Time.deltaTime * Mathf.Max(0.1f, (1 - Mathf.Abs((absTotalAngle * 0.5f) - Mathf.Max(cumulAngle, 10)) / absTotalAngle * 0.5f)); // clamp speed 
            cumulAngle += deltaAngle;

            // The last step is trimmed so the accumulated angle equals the total exactly.
            if (cumulAngle > absTotalAngle)
                deltaAngle -= cumulAngle - absTotalAngle;

            // The magnitude is handled above, and the sign of totalAngle restores the direction.
            transform.RotateAround(pivot, Vector3.up, deltaAngle * Mathf.Sign(totalAngle));

            // Collision with world terrain
            this.ApplyTerrainCollision(minAltitudeAboveTerrain);

            // Gardes-fous de la caméra
            this.ApplyAreaLimits();

            animationFrac += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // The finished orientation becomes the new reference, and the handle and flag are cleared
        // so AnimateRotAround can start again.
        baseOrientation = cam.transform.rotation;
        rotAroundAnimationCoroutine = null;
        animateOriCompleted = true;
    }
#endregion
}

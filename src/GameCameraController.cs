/*
 * Moves the match camera smoothly between three preset poses as the match state changes. Init
 * subscribes to match and question-overlay events and then applies the current state. Each Set…
 * method records the camera's present pose as the start, along with a target pose and an end time.
 * Update then blends toward the target along CamAnimCurve until that time passes. Match end
 * removes the subscriptions and stops the blending.
 */
using UnityEngine;
using System.Collections;
using Think;

public class GameCameraController : Singleton<GameCameraController>
{
    bool IsInitialized;

	public Camera GameCourtCamera;
    private Transform __internalCameraTransform;
    private Transform _cameraTransform
    {
        get
        {
            // Caches the camera transform the first time it is read.
            return __internalCameraTransform == null ? (__internalCameraTransform = GameCourtCamera.transform) : __internalCameraTransform;
        }
    }

    Quaternion _camStartRot = Quaternion.identity;
    Vector3 _camStartPos = Vector3.zero;

    Quaternion _camLerpRotationTo = Quaternion.identity;
    Quaternion _camLerpRotationFrom = Quaternion.identity;
    Vector3 _camLerpPositionTo = Vector3.zero;
    Vector3 _camLerpPositionFrom = Vector3.zero;

    float _camNewPositionTime = 0;

    public float CamLerpDuration_origin;
    public float CamLerpDuration_move;
    public float CamLerpDuration_question;
    float CamLerpDuration_current;
    public AnimationCurve CamAnimCurve;

    //Camera positions.
    public Transform CamOrigin;
    public Transform CamMove;
    public Transform CamQuestion;

    PlayerController currentController;
    

    //Set Camera Presets.
    public void Init()
    {
        // Update does nothing while IsInitialized is false, so the camera stays still until this
        // runs. The state is applied at once, so a match that is already answering or moving gets
        // the matching pose.
        IsInitialized = true;
        MatchView.MatchEnded += MatchEndedAction;
        MatchView.MatchStateUpdated += MatchView_OnMatchStateUpdated;
        QuestionOverlay.QuestionOverlayOut += QuestionOverlay_QuestionOverlayOut;
        MatchView_OnMatchStateUpdated();
    }
    private void MatchEndedAction()
    {
        IsInitialized = false;
        MatchView.MatchEnded -= MatchEndedAction;
        MatchView.MatchStateUpdated -= MatchView_OnMatchStateUpdated;
        QuestionOverlay.QuestionOverlayOut -= QuestionOverlay_QuestionOverlayOut;
    }
    private void MatchView_OnMatchStateUpdated()
    {
        // Other client states leave the camera where it is.
        switch (MatchView.CurrentClientState)
        {
            case Think.Data.Models.ClientState.Answering:
                SetCamQuestion();
                break;
            case Think.Data.Models.ClientState.Moving:
                StartCoroutine(CR_GotoMoving());
                break;
        }
    }
    private void QuestionOverlay_QuestionOverlayOut()
    {
        SetCamOrigin();
    }

    private IEnumerator CR_GotoMoving()
    {
        currentController = Singleton<GameCourtManager>.Instance.CurrentControllerInPossession;
        // The camera follows the possessing controller only on the local player's turn. Otherwise
        // it returns to the origin pose.
        if (currentController != null && MatchView.IsMyTurn)
        {
            SetCamMove(currentController);
        }
        else
        {
            SetCamOrigin();
        }
        yield return null;
    }

    private void SetCamTimeAndFromPosition(float lerpDuration)
    {
        _camLerpPositionFrom = _cameraTransform.position;
        _camLerpRotationFrom = _cameraTransform.rotation;
        CamLerpDuration_current  = lerpDuration;

        // The end time is stored rather than the start time, and Update derives progress from the
        // time left.
        _camNewPositionTime = lerpDuration + Time.time;
    }

    private void SetCamOrigin()
    {
        SetCamTimeAndFromPosition(CamLerpDuration_origin);

        _camLerpPositionTo = CamOrigin.position;
        _camLerpRotationTo = CamOrigin.rotation;
    }
    private void SetCamMove(PlayerController controller)
    {
        SetCamTimeAndFromPosition(CamLerpDuration_move);

        // CamMove's world position is used as an offset from the controller. With the controller
        // at (2,0,5) and CamMove at (0,10,-8), the target is (2,10,-3).
        _camLerpPositionTo = controller.transform.position + CamMove.position;
        _camLerpRotationTo = CamMove.rotation;
    }
    private void SetCamQuestion()
    {
        SetCamTimeAndFromPosition(CamLerpDuration_question);

        _camLerpPositionTo = CamQuestion.position;
        _camLerpRotationTo = CamQuestion.rotation;
    }

    public void Reset()
    {
        //store the starting camera position and only change it if its not the start to self correct for an error
        if (_camStartRot == Quaternion.identity)
        {
            // Identity rotation serves as the not-yet-stored mark, so the first call records the
            // current pose and later calls snap back to it. A camera whose starting rotation is
            // exactly identity is recorded again on every call.
            _camStartRot = _cameraTransform.rotation;
            _camStartPos = _cameraTransform.position;
        }
        else
        {
            _cameraTransform.eulerAngles = _camStartRot.eulerAngles;
            _cameraTransform.position = _camStartPos;
        }

        _camLerpPositionTo = _camStartPos;
        _camLerpRotationTo = _camStartRot;
        _camLerpPositionFrom = _camStartPos;
        _camLerpRotationFrom = _camStartRot;
        // An end time of zero keeps Update idle until the next Set… call.
        _camNewPositionTime = 0;
    }

    private float lerper;
    private void Update()
    {
        if (_camNewPositionTime > Time.time && IsInitialized && Time.deltaTime > 0)
        {
            // Progress is one minus the fraction of time left. With a 2 s duration and 0.5 s left,
            // lerper is 1 - 0.25 = 0.75 before the curve reshapes it.
            lerper = 1-((_camNewPositionTime - Time.time) / CamLerpDuration_current);
            lerper = CamAnimCurve.Evaluate(lerper);
            _cameraTransform.position = Vector3.Lerp(_camLerpPositionFrom, _camLerpPositionTo, lerper);
			_cameraTransform.rotation = Quaternion.Lerp(_camLerpRotationFrom, _camLerpRotationTo, lerper);
        }
    }
}

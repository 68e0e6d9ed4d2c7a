/*
 * A floating virtual joystick. A pointer down moves the base, mask and knob under the finger and
 * fades the base and knob images to 0.3 alpha. Each drag event turns the pointer position into a
 * rotation about Z and a strength from 0 to 1, and passes both to OnMoveInfo. Drag end fades the
 * images out and raises OnMoveEnd. canTouch follows the enabled state, and isTouch is set only by
 * an accepted pointer down, so drag and end events without one are ignored.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using DG.Tweening.Core;

public class HandlePanel : EffectWidget {
    public ED_2Param<Quaternion, float> OnMoveInfo;
    public ED_Void OnMoveEnd;
    public ED_Void OnMoveStart;

    /// <summary>
    /// The pointer must move this many UI units from the base before the first drag event of a
    /// touch snaps the mask and knob to it.
    /// </summary>
    private float minStartDragOffset = 2f;
    /// <summary>
    /// When true the base follows the finger so it never trails by more than maxDistance; when
    /// false the base stays put and the knob is clamped to that radius instead.
    /// </summary>
    public bool haveMaxDistance = true;
    public float maxDistance = 150.0f;
    /// <summary>
    /// Static, so it is shared by every joystick, and each InitUI overwrites it from PlayerPrefs.
    /// </summary>
    public static bool IsInvertAim = true;
    RectTransform Rect_BG_Rocker;
    RectTransform Rect_Mask;
    RectTransform Rect_Circle;
    Vector3 aimEuler = Vector3.zero;
    Quaternion aimRotation;
    Image bgImage;
    Image circleImage;

    private void OnEnable()
    {
        canTouch = true;
    }

    private void OnDisable()
    {
        // Clearing isTouch as well means a touch interrupted by disabling cannot keep sending drag
        // or end events after re-enabling.
        canTouch = false;
        isTouch = false;
    }

    protected override void SuperOnAwake()
    {
        InitUI();
    }

    protected override void SuperOnStart()
    {
        
    }

    private void InitUI()
    {
        Rect_BG_Rocker = CandyUtils.FindComponent<RectTransform>(gameObject, "bg");
        Rect_Mask = CandyUtils.FindComponent<RectTransform>(gameObject, "mask");
        var uguiDragMask = CandyUtils.FindComponent<UGUIDrag>(gameObject, "mask");
        uguiDragMask.Event_PointerDown += OnRockerPointerDown;
        uguiDragMask.Event_Draging += OnRockerDraging;
        uguiDragMask.Event_DragEnd += OnRockerDragEnd;
        bgImage = Rect_BG_Rocker.GetComponent<Image>();
        Rect_Circle = CandyUtils.FindComponent<RectTransform>(gameObject, "circle");
        circleImage = CandyUtils.FindComponent<Image>(gameObject, "circle");

        // A stored 1 means inverted aim; a missing key reads as 0, so aim is not inverted by
        // default.
        IsInvertAim = PlayerPrefs.GetInt("is_aim_on", 0) == 1;
    }

    void OnRockerPointerDown(RectTransform dragRect, Vector2 pointerPos)
    {
        if(!canTouch)
        {
            return;
        }
        Rect_BG_Rocker.anchoredPosition = pointerPos;
        Rect_Mask.anchoredPosition = pointerPos;
        Rect_Circle.anchoredPosition = pointerPos;
        // SetUpdate(true) runs these fades independently of Time.timeScale, so they still play
        // while the game is paused or slowed.
        DOTween.ToAlpha(() => bgImage.color, x => bgImage.color = x, 0.3f, 0.2f).SetUpdate(true);
        DOTween.ToAlpha(() => circleImage.color, x => circleImage.color = x, 0.3f, 0.2f).SetUpdate(true);

        if(OnMoveStart != null)
        {
            OnMoveStart();
        }
        // isTouch is set after OnMoveStart runs; drag and end handlers return early until it is
        // true.
        isTouch = true;
    }

    bool isTouch = false;
    bool canTouch = false;
    float aimAngle;
    bool isDraging = false;
    void OnRockerDraging(RectTransform dragRect, Vector2 pointerPos)
    {
        if(!canTouch)
        {
            return;
        }
        if(!isTouch)
        {
            return;
        }
        // isDraging makes this snap happen once per touch; CancelTouch and drag end clear it so
        // the next touch snaps again.
        if(!isDraging && Vector2.Distance(Rect_BG_Rocker.anchoredPosition, pointerPos) >=minStartDragOffset)
        {
            Rect_Mask.anchoredPosition = pointerPos;
            Rect_Circle.anchoredPosition = pointerPos;
            isDraging = true;
        }

        // The angle is measured against the base's up direction (base plus Vector2.up), using the
        // drag rect's position.
        aimAngle = UGUITools.GetAngleMin(Rect_BG_Rocker.anchoredPosition + Vector2.up,
               Rect_BG_Rocker.anchoredPosition, dragRect.anchoredPosition);


        // Inverting adds half a turn, so an aimAngle of 30 gives a Z euler of 210.
        int invertAngle = IsInvertAim ? 180 : 0;
        aimEuler.z = invertAngle + aimAngle;
        aimRotation = Quaternion.Euler(aimEuler);


        Rect_Circle.anchoredPosition = pointerPos;
        float strength;

        if(haveMaxDistance && Vector2.Distance(Rect_BG_Rocker.anchoredPosition, pointerPos) > maxDistance)
        {
            // Follow mode pulls the base along the pointer line to exactly maxDistance behind it:
            // base (0,0), pointer (200,0), max 150 gives base (50,0).
            Rect_BG_Rocker.anchoredPosition = pointerPos - (Vector2.ClampMagnitude(pointerPos - Rect_BG_Rocker.anchoredPosition, maxDistance));
        }

        if (!haveMaxDistance && Vector2.Distance(Rect_BG_Rocker.anchoredPosition, pointerPos) > maxDistance)
        {
            // Fixed mode keeps the base and clamps the knob: base (0,0), pointer (200,0), max 150
            // puts the knob at (150,0).
            Rect_Circle.anchoredPosition = Rect_BG_Rocker.anchoredPosition + (Vector2.ClampMagnitude(pointerPos - Rect_BG_Rocker.anchoredPosition, maxDistance));
        }
        // The knob ends up at most maxDistance from the base in both modes, so strength stays
        // between 0 and 1, for example 75 / 150 = 0.5.
        strength = Vector2.Distance(Rect_BG_Rocker.anchoredPosition, Rect_Circle.anchoredPosition) / maxDistance;

        if(OnMoveInfo!= null)
        {
            OnMoveInfo(aimRotation, strength);
        }
    }

    void OnRockerDragEnd(RectTransform dragRect, Vector2 pointerPos)
    {
        if(!canTouch)
        {
            return;
        }
        if (!isTouch)
        {
            return;
        }
        isDraging = false;
        DOTween.ToAlpha(() => bgImage.color, x => bgImage.color = x, 0f, 0.2f).SetUpdate(true);
        DOTween.ToAlpha(() => circleImage.color, x => circleImage.color = x, 0f, 0.2f).SetUpdate(true);
        isTouch = false;

        if(OnMoveEnd != null)
        {
            OnMoveEnd();
        }
    }

    /// <summary>
    /// Resets touch state and fades out like drag end, but raises no OnMoveEnd.
    /// </summary>
    public void CancelTouch()
    {
        isTouch = false;
        isDraging = false;
        DOTween.ToAlpha(() => bgImage.color, x => bgImage.color = x, 0f, 0.2f).SetUpdate(true);
        DOTween.ToAlpha(() => circleImage.color, x => circleImage.color = x, 0f, 0.2f).SetUpdate(true);
    }

    void Update()
    {
    }

}

/*
 * A draggable mosaic tile. Its drag handlers keep the card under the pointer and report through
 * MoveEvent and ReleaseEvent. MoveTo tweens the card to a target with iTween, and CompleteCallback
 * then records the new origin. When CurrentIndex equals Index, CompleteCallback locks the card and
 * raises CardOnPlaceEvent. Setup must run first. CancelDrag blocks input until ContinueGame is
 * called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class GameMozaicCard : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RectTransform RT;
	public PartImage Image;
    public Image Frame;
    public RectTransform FrameRT;
    public Action<GameMozaicCard, PointerEventData> ReleaseEvent;
    public Action<GameMozaicCard, PointerEventData> MoveEvent;
    public Action<GameMozaicCard, bool> CardOnPlaceEvent;
    int _Index;
    int _CurrentIndex;
    bool _CancelDrag;
    Vector3 _OriginPos;
    Vector3 _DragOffset;
    bool _TriggerEvent;
    
    static readonly Color SelectedColor = new Color(0.75f, 0.75f, 0.75f);

    /// <summary>
    /// Both indices start equal, so IsPlaced is true until a caller changes CurrentIndex.
    /// raycastTarget is off, so the card cannot be grabbed until a MoveTo completes.
    /// </summary>
    public void Setup(int index)
    {
        _OriginPos = RT.localPosition;
        _Index = index;
        _CurrentIndex = index;
        _CancelDrag = false;
        Image.raycastTarget = false;
    }

    public void Select()
    {
        Image.color = GameMozaicCard.SelectedColor;
        Frame.color = GameMozaicCard.SelectedColor;
    }

    public void Deselect()
    {
        Image.color = Color.white;
        Frame.color = Color.white;
    }

    /// <summary>
    /// False while a move is running and after the card is placed, since both paths clear
    /// raycastTarget.
    /// </summary>
    public bool Interactable
    {
        get { return Image.raycastTarget; }
    }

    /// <summary>
    /// Clearing raycastTarget stops the card from being grabbed mid-flight. A zero delay starts the
    /// tween at once; any other delay waits in a coroutine first.
    /// </summary>
    public void MoveTo(float delay, Vector3 pos, float time, bool triggerEvent)
    {
        _TriggerEvent = triggerEvent;
        Image.raycastTarget = false;
        if (delay == 0)
        {
            PlayMoveAnim(pos, time);
        }
        else
        {
            StartCoroutine(PlayMoveAnimCoroutine(delay, pos, time));
        }
    }

    IEnumerator PlayMoveAnimCoroutine(float delay, Vector3 pos, float time)
    {
        yield return new WaitForSeconds(delay);
        PlayMoveAnim(pos, time);
    }

    void PlayMoveAnim(Vector3 pos, float time)
    {
        // Stopping any running tween first keeps two moves from fighting over localPosition.
        // SetAsLastSibling draws the moving card above the others.
        RT.SetAsLastSibling();
        iTween.Stop(gameObject);
        // iTween calls UpdateLocalPosition every frame and CompleteCallback at the end by method
        // name, so renaming either method breaks the move without a compile error.
        iTween.ValueTo(gameObject, iTween.Hash("from", RT.localPosition, "to", pos, 
            "onupdatetarget", gameObject, "onupdate", "UpdateLocalPosition", 
            "time", time, "easetype", iTween.EaseType.easeOutExpo, "oncomplete", "CompleteCallback"));
    }

    void UpdateLocalPosition(Vector3 value)
    {
        RT.localPosition = value;        
    }

    void CompleteCallback()
    {
        Image.raycastTarget = true;
        // The landing spot becomes the origin that a later CancelDrag returns to.
        _OriginPos = RT.localPosition;
        // A cancelled card becomes grabbable again but gets no placement handling and raises no
        // event.
        if (_CancelDrag)
        {
            return;
        }
        
        // A placed card is locked, loses its frame and drops to sibling index 1, so it draws
        // behind the loose cards.
        if (IsPlaced)
        {
            Image.raycastTarget = false;
            Frame.gameObject.SetActive(false);
            transform.SetSiblingIndex(1);
        }

        // A placed card always reports, even when the move was started with triggerEvent false.
        if (_TriggerEvent || IsPlaced)
        {
            if (CardOnPlaceEvent != null)
            {
                CardOnPlaceEvent(this, IsPlaced);
            }
        }        
    }
    
    public bool IsPlaced
    {
        get { return _Index == _CurrentIndex; }
    }

    public int Index
    {
        get { return _Index; }
    }

    public int CurrentIndex
    {
        get { return _CurrentIndex; }
        set { _CurrentIndex = value; }
    }

    /// <summary>
    /// The flag stays set until ContinueGame is called. The return move passes triggerEvent false,
    /// and its CompleteCallback exits early because the flag is set.
    /// </summary>
    public void CancelDrag()
    {
        _CancelDrag = true;
        if (_OriginPos != RT.localPosition)
        {
            MoveTo(0, _OriginPos, GameMozaicDialog.CardMoveTime, false);
        }
    }

    public void ContinueGame()
    {
        _CancelDrag = false;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (_CancelDrag)
        {
            // Clearing pointerDrag ends this drag in the EventSystem, so no further drag callbacks
            // reach the card.
            eventData.pointerDrag = null;
            return;
        }
        Sound.Play(SoundName.Card);
        RT.SetAsLastSibling();
        SetDraggedPosition(eventData, true);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_CancelDrag)
        {
            eventData.pointerDrag = null;
            return;
        }
        SetDraggedPosition(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (_CancelDrag)
        {
            eventData.pointerDrag = null;
            return;
        }
        SetDraggedPosition(eventData);
        Sound.Play(SoundName.Card);
        if (ReleaseEvent != null)
        {
            ReleaseEvent(this, eventData);
        }
    }

    /// <summary>
    /// The offset is taken only at drag start, so the grab point stays under the pointer. Example:
    /// card at x=2, pointer at x=1 gives an offset of 1. When the pointer later reaches x=3, the
    /// card sits at x=4.
    /// </summary>
    private void SetDraggedPosition(PointerEventData eventData, bool offset = false)
    {
        var worldPos = eventData.pressEventCamera.ScreenToWorldPoint(eventData.position);
        if (offset)
        {
            _DragOffset = RT.position - worldPos;
        }
        RT.position = worldPos + _DragOffset;
        if (MoveEvent != null)
        {
            MoveEvent(this, eventData);
        }
    }

    public Vector3 OriginPos
    {
        get { return _OriginPos; }
    }
}

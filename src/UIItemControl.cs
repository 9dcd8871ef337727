/*
 * Shows one item slot, as a localized caption or as an icon, and swaps the item with shrink and
 * grow animations. Set with immediate applies the new item at once. Otherwise, and always for a
 * null id, it plays "shrink", and OnShrinkEnded later rebuilds the content, plays "grow" and
 * raises AnimEndedEvent. Add queues replacements that Update applies one per frame. In shuffle
 * mode the caption shows scrambled text unless the decoder is active, and on wide screens the
 * caption is fitted to its default width.
 */
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIItemControl : MonoBehaviour
{
    public const int FontSizeBig = 36;
    [HideInInspector]
    public string ID;
    public TextMeshProUGUI Caption;
    public Image Icon;
    public System.Action AnimEndedEvent;

    private bool _Shuffle;
    private int _ShuffleCount;
    private Animator _Animator;
    private Color _TextColor;
    private Color _DisabledColor;
    private Vector2 _IconSize;
    [HideInInspector]
    public RectTransform TM;
    /// <summary>
    /// Captured in Awake as the width the caption must fit into on wide screens.
    /// </summary>
    private float _DefaultCaptionWidth;
    private bool _Decoder;
    /// <summary>
    /// Cleared by Set, so Setup fetches both strings from LocalizationConfig once per item and
    /// reuses them afterwards.
    /// </summary>
    private string _NormalString, _ShuffledString;
    private List<Entry> _Queue;
    /// <summary>
    /// Falls back to ID when no pair is given. The text is looked up by this key, while the icon is
    /// looked up by ID.
    /// </summary>
    private string _PairID;

    class Entry
    {
        public string ID;
        public float Timer;
        public string PairID;

        public Entry(string id, string pairID, float timer)
        {
            ID = id;
            Timer = timer;
            PairID = pairID;
        }
    }

    public bool IconMode
    {
        set
        {
            Caption.enabled = !value;
            Icon.enabled = value;
        }
    }

    public void SetShuffle(bool value, int shuffleCount)
    {
        _Shuffle = value;
        _ShuffleCount = shuffleCount;

        // Shuffle mode shows the caption; otherwise the icon is shown.
        Caption.enabled = _Shuffle;
        Icon.enabled = !_Shuffle;
    }

    public void SetVisibility(bool value)
    {
        Caption.color = value ? _TextColor : _DisabledColor;
    }

    void Awake()
    {
        _Queue = new List<Entry>();
        _Animator = GetComponent<Animator>();
        ID = null;
        Icon.enabled = false;
        Caption.enabled = false;

        TM = GetComponent<RectTransform>();

        _TextColor = Caption.color;
        _DisabledColor = _TextColor;
        // The disabled colour is the normal text colour at 0.3 alpha.
        _DisabledColor.a = 0.3f;

        // The icon's size as laid out is the largest size Setup will use.
        _IconSize = Icon.rectTransform.sizeDelta;
        _DefaultCaptionWidth = Caption.rectTransform.sizeDelta.x;
    }

    void Update()
    {
        if (_Queue.Count == 0)
        {
            return;
        }

        // Only the head entry's timer counts down. Add always gives a timer of 0, so queued items
        // are applied in order, one per frame.
        _Queue[0].Timer -= Time.deltaTime;
        if (_Queue[0].Timer <= 0)
        {
            Set(_Queue[0].ID, _Queue[0].PairID, false);
            _Queue.RemoveAt(0);
        }
    }

    public void Add(string id, string pairID)
    {
        _Queue.Add(new Entry(id, pairID, 0));
    }

    public void Set(string id, string pairID, bool immediate = true)
    {
        ID = id;
        _PairID = (pairID == null) ? id : pairID;
        // Emptied so that the next Setup looks the strings up again for the new pair key.
        _NormalString = _ShuffledString = string.Empty;

        if (id == null)
        {
            // For a null id, OnShrinkEnded returns from Setup at once and does not play grow, so
            // the slot stays shrunk.
            _Animator.Play("shrink");
        }
        else if (immediate)
        {
            SetDefaultState();
        }
        else
        {
            _Animator.Play("shrink");
        }
    }

    public void Clear()
    {
        SetDefaultState();
        // Resets the visuals and drops pending entries; the current ID is kept.
        _Queue.Clear();
    }

    void SetDefaultState()
    {
        SetVisibility(true);
        _Animator.Play("none");
        Setup();
    }

    public void DeactiveDecoder()
    {
        // The decoder applies only in shuffle mode; outside it the call is logged and ignored.
        if (!_Shuffle)
        {
            Debug.LogError("Not in shuffle mode");
            return;
        }

        _Decoder = false;
        Setup();
    }

    public void ActivateDecoder()
    {
        if (!_Shuffle)
        {
            Debug.LogError("Not in shuffle mode");
            return;
        }

        _Decoder = true;
        Setup();
    }

    void Setup()
    {
        if (ID == null)
        {
            return;
        }

        if (Caption.enabled)
        {
            if (string.IsNullOrEmpty(_NormalString))
            {
                _NormalString = HogScene.Instance.LocalizationConfig.GetItem(_PairID, false);
                if (_Shuffle)
                {
                    _ShuffledString = HogScene.Instance.LocalizationConfig.GetItem(_PairID, _Shuffle, _ShuffleCount);
                }
            }
            // The plain text is shown when shuffle is off or the decoder is active.
            string caption = (!_Shuffle || _Decoder) ? _NormalString : _ShuffledString;
            Caption.text = caption;
            if (Globals.WideScreen)
            {
                // Starts at FontSizeBig and measures the text. If it is too wide, the last space
                // becomes a line break; if it is still too wide, the font is scaled down. A width
                // of 200 against bounds of 250 gives 0.8 × 36 = 28.8.
                Caption.fontSize = FontSizeBig;
                Caption.ForceMeshUpdate();
                var bounds = Caption.bounds;
                if (bounds.size.x > _DefaultCaptionWidth)
                {
                    int index = caption.LastIndexOf(' ');
                    if (index != -1)
                    {
                        StringBuilder builder = new StringBuilder(caption);
                        builder.Remove(index, 1);
                        builder.Insert(index, "\n");
                        caption = builder.ToString();
                        Caption.text = caption;
                        Caption.ForceMeshUpdate();
                        bounds = Caption.bounds;
                    }

                    if (bounds.size.x > _DefaultCaptionWidth)
                    {
                        float f = _DefaultCaptionWidth / bounds.size.x;
                        Caption.fontSize = f * FontSizeBig;
                        Caption.ForceMeshUpdate();
                    }
                }
            }
        }
        else if (Icon.enabled)
        {
            Icon.sprite = HogScene.Instance.GetIcon(ID);
            // The icon is shown at half the sprite's pixel size, so a 300×200 sprite gives
            // 150×100. When the larger side reaches _IconSize.x, the default size is used instead.
            Vector2 s = new Vector2(0.5f * Icon.sprite.rect.width, 0.5f * Icon.sprite.rect.height);
            float m = Mathf.Max(s.x, s.y);
            Icon.rectTransform.sizeDelta = (m < _IconSize.x) ? s : _IconSize;
        }
    }

    void OnShrinkEnded()
    {
        Setup();
        // With a null ID the slot stays shrunk and AnimEndedEvent is not raised.
        if (ID != null)
        {
            _Animator.Play("grow");
            if (AnimEndedEvent != null)
            {
                AnimEndedEvent.Invoke();
            }
        }
    }
}

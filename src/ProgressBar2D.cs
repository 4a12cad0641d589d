/*
 * Tracks a value that fills toward maxValue, with an optional charge counter and cooldown. It
 * mirrors the state on a dfProgressBar, a world sprite bar or a counter label. When
 * GameManager.ProgBars is set, Start asks GameplayGUI for an element chosen by barColor and by
 * whether BarSprite is set. Setters and Decrease call Maintain, which pushes fill, visibility and
 * counter text to whatever exists.
 */
using UnityEngine;

public class ProgressBar2D : MonoBehaviour {
  #region Fields

  public float maxValue;

  public float startValue;
  public float Cooldown;
  public bool FollowObject;

  public int counterMax;
  public int counterStart;
  public bool hideIfMax;

  public Sprites.Color barColor;

  public SpriteRenderer BarSprite;
  public SpriteRenderer BarBackSprite;

  public float height = 0.3f;
  public float width = 3.0f;

  private float _value;
  private float _cooldownValue;
  private int _counter;

  private dfProgressBar _dfProgressBar;
  private dfLabel _dfLabel;
  private dfTweenColor32 _labelReadyTween;
  private dfLabel _dfCounter;

  private bool _show;

  private float _widthOriginal;
  private float _widthScale = 1f;

  #endregion

  #region Properties

  public float value {
    get {
      return _value;
    }
    set {
      if (value != _value) {
        // When counterMax is positive, reaching maxValue adds a charge and empties the bar. For
        // example, with maxValue 10 and counter 1 of 3, setting 12 clamps to 10, the counter
        // becomes 2 and value becomes 0. Once the counter reaches counterMax, the value stays
        // full.
        _value = Mathf.Clamp(value, 0, maxValue);
        if (counterMax > 0  && _value >= maxValue && _counter < counterMax) {
            _counter++;
            _value = 0;
        }
        Maintain();
      }
    }
  }

  public int Counter {
    get {
      return _counter;
    }
    set {
      _counter = value;
      Maintain();
    }
  }

  public bool IsReady {
    get {
      // A running cooldown blocks readiness. In counter mode one stored charge is enough;
      // otherwise the bar must be full.
      if (_cooldownValue > 0) {
        return false;
      }
      if (counterMax > 0) {
        return _counter > 0;
      }
      return _value >= maxValue;
    }
  }

  public bool IsFull {
    get {
      if (counterMax > 0) {
        return _counter >= counterMax;
      }

      return _value >= maxValue;
    }
  }

  /// <summary>
  /// Uses one charge or empties the bar, then restarts the cooldown if one is configured.
  /// </summary>
  public void Decrease() {
    if (counterMax > 0) {
      _counter--;
    } else {
      _value = 0;
    }
    if (Cooldown > 0) {
      _cooldownValue = Cooldown;
    }
    Maintain();
  }

  public float WidthScale {
    set {
      _widthScale = value;

      UpdateWidth();
    }
  }

  /// <summary>
  /// The width captured in Start stays the base, so scales don't compound: a base of 100 at scale
  /// 0.5 gives 50.
  /// </summary>
  private void UpdateWidth () {
    if (_dfProgressBar != null) {
      _dfProgressBar.Width = _widthOriginal * _widthScale;
    }
  }

  #endregion

  #region Start

  public void Start() {
    _counter = counterStart;
    _value = startValue;

    if (GameManager.ProgBars) {
      if (barColor == Sprites.Color.Blue) {
        if (BarSprite != null) {
          var p = transform.position;
          p.z = -9;
          transform.position = p;

          // A blue bar with a sprite gets only a counter label. A blue bar without one becomes a
          // reload bar, and any other color becomes a health bar.
          _dfCounter = (dfLabel)GameManager.instance.GameplayGUI.AttachBarCounter(this, new Vector3(-1.5f, -0.4f, 0));
        } else {
          _dfProgressBar = (dfProgressBar)GameManager.instance.GameplayGUI.AttachReloadBar(this);
        }
      } else {
        _dfProgressBar = (dfProgressBar)GameManager.instance.GameplayGUI.AttachHealthBar(this);
      }
    }

    if (_dfProgressBar != null) {
      _widthOriginal = _dfProgressBar.Width;
      UpdateWidth();

      if (counterMax > 0) {
        _dfLabel = _dfProgressBar.GetComponentInChildren<dfLabel>();

        if (Cooldown > 0) {
          _labelReadyTween = _dfLabel.GetComponent<dfTweenColor32>();
          _labelReadyTween.Length = Cooldown;
        }
      }
    }
    Maintain();
  }
  #endregion
  #region Updates

  public void Update () {
    Move();

    if (_cooldownValue > 0) {
      _cooldownValue -= Time.deltaTime;
    }
  }

  #endregion

  #region Methods

  private void Move () {
    if (FollowObject) {
      if (_dfProgressBar != null) {
        var objPos = Camera.main.WorldToScreenPoint(transform.position);

        objPos = _dfProgressBar.GetManager().ScreenToGui(objPos);
        // After converting to GUI coordinates, shifting by half the width and the full height
        // places the bar's bottom center on the object.
        objPos.x -= _dfProgressBar.Width * 0.5f;
        objPos.y -= _dfProgressBar.Height;
        _dfProgressBar.RelativePosition = objPos;
      }
    }
  }

  public bool Show {
    set {
      if (!_show && value) {
        Move();
      }

      _show = value;

      Maintain();
    }
    get { return _show; }
  }

  public void Maintain() {
    // Fill is a ratio: value 3 of maxValue 12 gives 0.25.
    float fill = (_value / maxValue);

    if (_dfProgressBar != null) {
      _dfProgressBar.Value = fill;

      if (!Show) {
        if (_dfProgressBar.IsVisible) {
          _dfProgressBar.Hide();
        }
      } else {
        // With hideIfMax, a full bar is hidden and reappears once it drops below maxValue.
        if (hideIfMax) {
          if (_value < maxValue) {
            if (!_dfProgressBar.IsVisible) {
              _dfProgressBar.Show();
            }
          } else {
            if (_dfProgressBar.IsVisible) {
              _dfProgressBar.Hide();
            }
          }
        } else {
          if (!_dfProgressBar.IsVisible) {
            _dfProgressBar.Show();
          }
        }
      }
      if (counterMax > 0) {
        if (_dfLabel.Text != string.Empty + _counter) {
          _dfLabel.Text = string.Empty + _counter;
        }
      }
    }
    if (BarSprite != null) {
      // The sprite bar scales on x only, so full fill gives 18 and half fill gives 9.
      var s = new Vector3(fill * 18.0f, 1.5f, 1.0f);
      BarSprite.transform.localScale = s;
      if (counterMax > 0 && _dfCounter != null) {
        if (_dfCounter.Text != string.Empty + _counter) {
          _dfCounter.Text = string.Empty + _counter;
        }
      }

      if (!Show) {
        BarSprite.enabled = false;
        BarBackSprite.enabled = false;
        if (_dfCounter != null) {
          _dfCounter.Hide();
        }
      } else {
        BarSprite.enabled = true;
        BarBackSprite.enabled = true;
        if (_dfCounter != null) {
          _dfCounter.Show();
        }
      }
    }
  }

  public void OnDestroy() {
    if (_dfProgressBar != null) {
      // The GUI elements live on separate objects, so they are destroyed together with this bar.
      Destroy(_dfProgressBar.gameObject);
    }
    if (_dfCounter != null) {
      Destroy(_dfCounter.gameObject);
    }
  }

  #endregion
}

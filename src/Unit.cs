/*
 * A single tile on the board. It forwards taps to its UnitTable and runs its own coroutine effects
 * for selection, hint flashing, sliding to a new cell and vanishing. Its ID and table coordinates
 * are not stored here but read and written through the shared UnitReference, so moving a tile also
 * updates the level data that holds that reference. Hint flashing starts with BeginHinting and
 * ends on the OnUnitConnected or PreHinting event.
 */
using System.Collections;
using UnityEngine;

public class Unit : MonoBehaviour
{
    public UnitReference UnitReference { get { return this._unitReference; } set { this._unitReference = value; } }
    /// <summary>
    /// These forward to UnitReference, which must be assigned before use; UnitTable.Create assigns
    /// it right after instantiating the tile.
    /// </summary>
    public int UnitID { get { return this.UnitReference.UnitID; } set { this.UnitReference.UnitID = value; } }
    public int TableX { get { return this.UnitReference.TableX; } set { this.UnitReference.TableX = value; } }
    public int TableY { get { return this.UnitReference.TableY; } set { this.UnitReference.TableY = value; } }

    private UnitReference _unitReference;
    public UnitTable UnitTable;
    public float CellWidth = 0.64f;
    public GameObject BackgoundFocus;
    public GameObject Backgound;

    private bool _isDisappear;
    private bool _isHinting;
    private bool _focused;
    
    private void Start()
    {
    }

    public void SetBackgroundRatio(float ratio)
    {
        var vec = this.Backgound.transform.localScale;
        // Only the Y scale is multiplied, stretching both backgrounds to a cell height that
        // differs from the width; calling this twice compounds the ratio.
        this.Backgound.transform.localScale = new Vector3(vec.x, vec.y * ratio, vec.z);
        vec = this.BackgoundFocus.transform.localScale;
        this.BackgoundFocus.transform.localScale = new Vector3(vec.x, vec.y * ratio, vec.z);
    }

    public void SetBackgroundColor(Color c)
    {
        this.Backgound.GetComponent<SpriteRenderer>().color = c;
    }

    private void OnMouseDown()
    {
        this.UnitTable.HandleUnitTouch (this);
        SoundManager.PlaySFX("onet_click");
    }

    public void Focus()
    {
        this.BackgoundFocus.SetActive (true);
        this.BackgoundFocus.GetComponent<SpriteRenderer>().color = Color.white;
        _focused = true;
    }

    public void UnFocus()
    {
        this.BackgoundFocus.SetActive (false);
        _focused = false;
    }
    
    private void OnDisable()
    {
        Pi.G.RemoveEventHandler("OnUnitConnected", this.HandleEventCancelHint);
        Pi.G.RemoveEventHandler("PreHinting", this.HandleEventCancelHint);
        // Deactivating a GameObject stops its coroutines, so a tile deactivated mid-disappear
        // would never reach the Destroy in Disappear; destroying here finishes the removal.
        if (_isDisappear)
        {
            Destroy(this.gameObject);
        }
    }

    public void BeginHinting()
    {
        _isHinting = true;
        Pi.G.AddEventHandler("OnUnitConnected", this.HandleEventCancelHint);
        Pi.G.AddEventHandler("PreHinting", this.HandleEventCancelHint);
        StartCoroutine(this.Flash());
    }

    private void HandleEventCancelHint(Pi.PiEvent e)
    {
        _isHinting = false;
        this.UnFocus();
        Pi.G.RemoveEventHandler("OnUnitConnected", this.HandleEventCancelHint);
        Pi.G.RemoveEventHandler("PreHinting", this.HandleEventCancelHint);
    }

    private IEnumerator Flash()
    {
        var sr = this.BackgoundFocus.GetComponent<SpriteRenderer>();
        // The loop runs until a cancel event clears _isHinting. The alpha |sin(5t)| repeats about
        // every 0.63 seconds, and frames where the tile is selected are skipped so the solid white
        // from Focus stays.
        while (_isHinting)
        {
            if (!_focused)
            {
                this.BackgoundFocus.SetActive(true);
                sr.color = new Color(1, 1, 1, Mathf.Abs(Mathf.Sin(5 * Time.time)));
            }

            yield return null;
        }
    }

    public void StartTransit(Vector3 destination)
    {
        StartCoroutine(Transit(Variables.GravityTime, this.transform.localPosition, destination));
    }

    private IEnumerator Transit(float duration, Vector3 from, Vector3 to)
    {
        // The collider stays off during the move so the tile can't be tapped between cells.
        GetComponent<Collider>().enabled = false;
        UnFocus();
        var elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            var t = Pi.EasingFunction.BounceEaseOut(elapsed, 0f, 1f, duration);
            this.transform.localPosition = Vector3.Lerp(from, to, t);
            yield return null;
        }

        // The last frame's elapsed usually overshoots duration, so the final position is set
        // exactly.
        this.transform.localPosition = to;
        GetComponent<Collider>().enabled = true;
    }

    public void BeginDisappear(float time)
    {
        GetComponent<Collider>().enabled = false;
        this.UnFocus();
        StartCoroutine(this.Disappear(time));
    }

    private IEnumerator Disappear(float time)
    {
        _isDisappear = true;
        // The first third of the time is a pause, and the remaining two thirds shrink the tile and
        // fade its background. For example, 0.6 seconds gives 0.2 s of waiting and 0.4 s of
        // shrinking.
        yield return new WaitForSeconds(time / 3);
        time = time * 2 / 3;
        float start = Time.time;
        float elapsed = 0f;
        var initScale = transform.localScale;
        var desColor = new Color(1, 1, 1, 0);
        var bgSpriteRenderer = this.Backgound.GetComponent<SpriteRenderer>();
        while (elapsed < time)
        {
            var t = elapsed / time;
            transform.localScale = initScale * (1 - t);
            bgSpriteRenderer.color = Color.Lerp(Color.white, desColor, t);
            elapsed = Time.time - start;
            yield return null;
        }
       
        Destroy(this.gameObject);
    }
}

using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Pi;

public class BackgroundSwap : MonoBehaviour {

    public SwapOrder Order;
    public List<Sprite> BGList;
    public bool AutoFit;
    private int _currentIndex = 0;
    private SpriteRenderer _renderer;

    void Start() {
        _renderer = GetComponent<SpriteRenderer>();
        if (AutoFit) {
            Vector3 size = _renderer.sprite.bounds.size;
            float scaleY = 2.0f * Camera.main.orthographicSize / size.y;
            float scaleX = 2.0f * Camera.main.orthographicSize * Camera.main.aspect / size.x;
            transform.localScale = new Vector3(scaleX, scaleY, 1);
        }
    }

    public void Swap() {
        GameObject clonedBG = Instantiate(gameObject) as GameObject;
        if (Order == SwapOrder.Random && BGList.Count > 1) {
            int newIndex;
            do {
                newIndex = UnityEngine.Random.Range(0, BGList.Count);
            } while (newIndex == _currentIndex);
            _currentIndex = newIndex;
        }
        if (Order == SwapOrder.Sequence) {
            _currentIndex++;
            if (_currentIndex == BGList.Count)
                _currentIndex = 0;
        }
        _renderer.sprite = BGList[_currentIndex];
        StartCoroutine(Fading(1.0f, clonedBG));
    }

    private IEnumerator Fading(float duration, GameObject cloned) {

        SpriteRenderer clonedRenderer = cloned.GetComponent<SpriteRenderer>();
        float elapsed = 0;
        while (elapsed < duration) {
            elapsed += Time.deltaTime;
            float t = elapsed / duration;

            _renderer.color = new Color(1, 1, 1, t);
            clonedRenderer.color = new Color(1, 1, 1, 1.0f - t);

            yield return null;
        }
        Destroy(cloned);
        _renderer.color = new Color(1, 1, 1, 1);
    }


}

using Pi;
using System;
using UnityEngine;

public class NGUIVarBinder : MonoBehaviour
{
    public enum NguiBindProtocol : int {
        Label,
        FilledSprite
    }

    public NguiBindProtocol Protocol;
    public string VarName;

    private object _target;
    private Action varChangeCallback;

    void OnEnable() {
        switch (Protocol) {
            case NguiBindProtocol.Label:
                _target = GetComponent<UILabel>();
                varChangeCallback = LabelCallBack;
                break;
            case NguiBindProtocol.FilledSprite:
                _target = GetComponent<UISprite>();
                varChangeCallback = FilledSpriteCallBack;
                break;
        }
        G.AddVarChangeHandler(VarName, varChangeCallback);
        varChangeCallback.Invoke();
    }
	
    private void LabelCallBack() {
        UILabel label = _target as UILabel;
        label.text = G.GetVar<string>(VarName);
    }

    private void FilledSpriteCallBack() {
        UISprite sprite = _target as UISprite;
        sprite.fillAmount = G.GetVar<float>(VarName);
    }

    void OnDisable() {
        _target = null;
        G.RemoveVarChangeHandler(VarName, varChangeCallback);
    }
}

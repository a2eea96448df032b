/*
 * At Awake, overwrites the anchored x and/or y of this RectTransform with the serialized values,
 * each only when its flag is set, keeping the other axis unchanged.
 */
using UnityEngine;

public class SetRectTrPosAwake : MonoBehaviour {

    public bool setY;
    public bool setX;

    public float _anchoredPosX;
    public float _anchoredPosY;

    void Awake()
    {
        RectTransform _rT = GetComponent<RectTransform>();

        if (setY)
        {
            _rT.anchoredPosition = new Vector2(_rT.anchoredPosition.x, _anchoredPosY);
        }

        if (setX)
        {
            _rT.anchoredPosition = new Vector2(_anchoredPosX, _rT.anchoredPosition.y);
        }
    }
}

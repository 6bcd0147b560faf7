/*
 * Base class for UI components that carry a bindData value, which UIButton inherits.
 */
using UnityEngine;
using XUtils;

public class UIDataCart : MonoBehaviour
{
    public XGlobal.XVariant bindData;

    public UIDataCart()
    {

    }
}

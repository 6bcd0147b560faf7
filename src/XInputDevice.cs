/*
 * Holds a button input and key code, fills a missing input from its own object at start, then
 * disables itself on its first Update.
 */
using UnityEngine;

/// <summary>
/// 输入设备称呼按钮功能块
/// </summary>
public class XInputDevice : MonoBehaviour 
{
    //绑定锚点
    public XCarButtonInput input;

    public KeyCode keycode;

    void Start()
    {
        if (input == null)
            input = GetComponent<XCarButtonInput>();
    }

    void Update()
    {
        //启动时改完脚本下一帧禁用
        enabled = false;
    }
}

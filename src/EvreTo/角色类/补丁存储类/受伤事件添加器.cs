/*
 * Component with no behaviour beyond an empty public constructor.
 */
using Landfall.TABS;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EvreTo.角色类.补丁存储类
{
    public class 受伤事件添加器 : MonoBehaviour
    {
        public 受伤事件添加器 (){ }
    }
}

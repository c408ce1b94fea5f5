/*
 * Component holding an unset DataHandler field and an empty Start method, with no other behaviour.
 */
using UnityEngine;
using Landfall.TABS;
namespace EvreTo.角色类.青铜石像sdajf
{
    public class 生命临界事件 : MonoBehaviour
    {

    DataHandler 单位数据;

    void Start()
    {
        
    }



    }
}

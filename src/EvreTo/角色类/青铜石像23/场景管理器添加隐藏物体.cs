using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Landfall.TABS;

namespace EvreTo.角色类.青铜石像23
{
    public class 场景管理器添加隐藏物体 : MonoBehaviour
    {
        // Subscribed while the component lives, so a destroyed one no longer spawns the prefab.
        void Awake()
		{
			SceneManager.sceneLoaded += SceneLoaded;
		}

        void OnDestroy()
		{
			SceneManager.sceneLoaded -= SceneLoaded;
		}

        /// <summary>
        /// Runs on every scene load. Only the scene named 05_AsiaTemple_VC gets the prefab, and it
        /// is placed at the world origin.
        /// </summary>
        public void SceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
		{
			if (scene.name == "05_AsiaTemple_VC")
			{
                // 实例化预制体
                GameObject 隐藏物体 = Instantiate(UManager.modsb.LoadAsset<GameObject>("青龙石像隐藏项目"));
                
                // 把位置设置为 0,0,0
                隐藏物体.transform.position = Vector3.zero;
			}
		}
    }
}

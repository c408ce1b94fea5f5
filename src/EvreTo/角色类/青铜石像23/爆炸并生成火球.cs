/*
 * On Start, plays an optional effect and sound, then spawns 生成数量 fireballs in a flat disc around
 * this object and throws each one outward with an impulse. Each fireball takes this object's team
 * through TeamHolder and gets a random rotation and scale. It also gets a Rigidbody, added if
 * missing, with continuous collision, and an optional timed destroy. When the prefab is missing,
 * only a warning is logged.
 */
using UnityEngine;

namespace EvreTo.角色类.青铜石像23
{
    public class 爆炸并生成火球 : MonoBehaviour
    {
        [Header("生成参数")]
        public int 生成数量 = 10;
        public GameObject 火球预制体;
        public float 生成半径 = 1f;
        
        [Header("爆炸力参数")]
        public float 最小爆炸力 = 5f;
        public float 最大爆炸力 = 10f;
        public float 向上偏移 = 2f;
        public float 随机扰动 = 1f;
        
        [Header("火球状态")]
        public bool 开启重力 = false;
        public bool 自动销毁 = true;
        public float 销毁延迟 = 5f;
        public float 最大随机缩放倍率 = 1f;
        public float 最小随机缩放倍率 = 0.2f;

        [Header("视觉反馈（可选）")]
        public GameObject 爆炸特效;
        public AudioClip 爆炸音效;

        void Start()
        {
            执行爆炸();
        }

        void 执行爆炸()
        {
            if (火球预制体 == null)
            {
                Debug.LogWarning("火球预制体未设置！");
                return;
            }
            
            // 播放爆炸特效和声音
            播放爆炸效果();
            
            // 生成火球
            for (int i = 0; i < 生成数量; i++)
            {
                生成单个火球();
            }
        }

        void 生成单个火球()
        {
            // 计算生成位置（在半径内随机）
            Vector2 randomCircle = Random.insideUnitCircle * 生成半径;
            Vector3 spawnPos = transform.position + new Vector3(randomCircle.x, 0, randomCircle.y);
            
            // 实例化火球
            GameObject fireball = Instantiate(火球预制体, spawnPos, Random.rotation);
            TeamHolder.AddTeamHolder(fireball, gameObject);
            // This multiplies the prefab's own scale; with the defaults a prefab of scale 1 ends
            // between 0.2 and 1.
            fireball.transform.localScale *= Random.Range(最小随机缩放倍率, 最大随机缩放倍率);

            // 添加或获取Rigidbody
            Rigidbody rb = fireball.GetComponent<Rigidbody>();
            if (rb == null)
            {
                rb = fireball.AddComponent<Rigidbody>();
            }
            
            // 设置物理属性
            rb.useGravity = 开启重力;
            rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
            
            // 计算爆炸方向（从中心向外）
            Vector3 explosionDirection = (fireball.transform.position - transform.position).normalized;
            
            // 如果方向为零向量，使用随机方向
            if (explosionDirection == Vector3.zero)
            {
                explosionDirection = Random.onUnitSphere;
            }
            
            // 添加随机扰动
            Vector3 randomOffset = new Vector3(
                Random.Range(-随机扰动, 随机扰动),
                Random.Range(-随机扰动, 随机扰动),
                Random.Range(-随机扰动, 随机扰动)
            );
            // With 随机扰动 at 1, each axis can shift by up to 1, as much as the unit direction
            // itself, so the spread can be wide.
            explosionDirection = (explosionDirection + randomOffset).normalized;
            
            // 添加向上偏移
            explosionDirection += Vector3.up * 向上偏移;
            // A horizontal (1, 0, 0) plus 2 up gives (1, 2, 0), about (0.45, 0.89, 0) after
            // normalising, so the default throw is mostly upward.
            explosionDirection.Normalize();
            
            // 应用爆炸力
            float explosionForce = Random.Range(最小爆炸力, 最大爆炸力);
            // An impulse changes velocity by force divided by mass, so a fireball of mass 1 leaves
            // at 5 to 10 units per second with the defaults.
            rb.AddForce(explosionDirection * explosionForce, ForceMode.Impulse);
            
            // 添加随机旋转力矩
            rb.AddTorque(Random.insideUnitSphere * 2f, ForceMode.Impulse);
            
            // 自动销毁
            if (自动销毁)
            {
                Destroy(fireball, 销毁延迟);
            }
        }

        void 播放爆炸效果()
        {
            // 播放爆炸特效
            if (爆炸特效 != null)
            {
                Instantiate(爆炸特效, transform.position, Quaternion.identity);
            }
            
            // 播放爆炸声音
            if (爆炸音效 != null)
            {
                AudioSource.PlayClipAtPoint(爆炸音效, transform.position);
            }
        }

        // 在编辑器中显示生成范围
        void OnDrawGizmosSelected()
        {
            // Draws only the radius; the spawns themselves lie in the horizontal plane.
            Gizmos.color = new Color(1f, 0.5f, 0f, 0.5f);
            Gizmos.DrawWireSphere(transform.position, 生成半径);
        }
    }
}

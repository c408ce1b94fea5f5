/*
 * Places a unit's weapon onto the hand that wields it. It checks whether this object is the unit's
 * right or left weapon and finds a grip transform. It then rotates the weapon so the grip's
 * rotation matches the hand and shifts it so the grip sits on the hand. In Once mode this runs one
 * time in Start and the component removes itself. Otherwise Update repeats it about syncRate times
 * per second, pausing while Holdable reports held if stopWhenGrabbed is set.
 */
using UnityEngine;
using Landfall.TABS;
 
namespace EvreTo.角色类.青铜石像sdajf
{
    public class 迅速绑定武器 : MonoBehaviour
    {
        [Header("同步设置")]
        [Tooltip("同步模式")]
        public SyncMode mode = SyncMode.Once;
        [Tooltip("是否在抓取后停止同步")]
        public bool stopWhenGrabbed = true;
        [Tooltip("同步频率（每秒）")]
        public float syncRate = 60f;

        private Holdable holdable;
        private Unit unit;
        private float syncTimer = 0f;
        /// <summary>
        /// Latch used only so the held message is logged once; it is never reset.
        /// </summary>
        private bool isGrabbed = false;

        [Header("调试")]
        public bool debugMode = false;

        public enum SyncMode
        {
            Once,      // 仅第一次同步
            Continuous, // 持续同步
            UntilGrabbed // 直到被抓取
        }

        void Start()
        {
            // 获取组件
            unit = transform.root.GetComponent<Unit>();
            // Update needs both references and returns early if either is missing.
            holdable = GetComponent<Holdable>();

            // 如果是仅执行一次，直接在Start中处理
            if (mode == SyncMode.Once)
            {
                // Runs before the component removes itself; SyncPosition returns quietly if no
                // Unit was found.
                SyncPosition();

                // 如果不需要持续同步，移除脚本
                Destroy(this);
                // Destroy removes only this component, not the weapon object.
                return;
            }
        }

        void Update()
        {
            if (unit == null || holdable == null) return;

            // 检查被抓取状态
            if (stopWhenGrabbed && holdable.held)
            {
                if (!isGrabbed)
                {
                    // Sync still pauses on every frame the weapon is held and resumes if it is let
                    // go; only the log is one-time.
                    isGrabbed = true;
                    if (debugMode) Debug.Log("武器已被抓取，停止同步");
                }
                return;
            }

            // 只有持续同步模式或未抓取状态才继续
            syncTimer += Time.deltaTime;
            // Checked after the held test, so time spent held does not build up in the timer.
            if (syncTimer >= 1f / syncRate)
            {
                syncTimer = 0f;

                // 检查是否需要继续同步
                if (mode == SyncMode.Continuous ||
                    (mode == SyncMode.UntilGrabbed && !holdable.held))
                {
                    // With stopWhenGrabbed off, Continuous keeps syncing while held but
                    // UntilGrabbed stops; Once never reaches here because its component is gone.
                    SyncPosition();
                }
            }
        }

        public void SyncPosition()
        {
            if (unit == null) return;

            // 获取武器处理器
            WeaponHandler weaponHandler = unit.WeaponHandler;
            if (weaponHandler == null) return;

            // 检查这是哪种武器
            bool isRightWeapon = weaponHandler.rightWeapon != null &&
                (gameObject == weaponHandler.rightWeapon.gameObject);
            // Matched by object identity against the handler's weapons; if this object is neither,
            // targetHand stays null and the method returns.
            bool isLeftWeapon = weaponHandler.leftWeapon != null &&
                (gameObject == weaponHandler.leftWeapon.gameObject);

            // 确定目标手部
            Transform targetHand = null;
            Transform gripPoint = null;

            // If the same object is both weapons, the right hand wins.
            if (isRightWeapon && unit.data.rightHand != null)
            {
                targetHand = unit.data.rightHand;
                gripPoint = GetGripPoint(true);
            }
            else if (isLeftWeapon && unit.data.leftHand != null)
            {
                targetHand = unit.data.leftHand;
                gripPoint = GetGripPoint(false);
            }

            if (targetHand == null) return;

            // 计算旋转（先转好，握持点的位置偏移才按新朝向计算）
            if (gripPoint != null)
            {
                // 计算握持点相对于武器的旋转
                Quaternion gripRotation = gripPoint.rotation;
                Quaternion weaponRotation = transform.rotation;

                // This is the grip's rotation in the weapon's own space; multiplying the hand
                // rotation by its inverse gives a weapon rotation whose grip faces exactly like
                // the hand.
                Quaternion gripOffsetRotation = Quaternion.Inverse(weaponRotation) * gripRotation;
                // Example: a grip turned 90 degrees about Y relative to the weapon leaves the
                // weapon turned 90 degrees back from the hand, so the grip lines up.
                transform.rotation = targetHand.rotation * Quaternion.Inverse(gripOffsetRotation);
            }
            else
            {
                // 直接跟随手部旋转
                transform.rotation = targetHand.rotation;
            }

            // 计算武器位置
            Vector3 targetPosition;
            if (gripPoint != null)
            {
                // 有握持点，计算偏移
                Vector3 gripOffset = gripPoint.position - transform.position;
                // The offset is measured after the rotation; a grip 0.3 units above the origin
                // with the hand at (1,1,0) puts the weapon origin at (1,0.7,0).
                targetPosition = targetHand.position - gripOffset;
            }
            else
            {
                // 没有握持点，直接使用手部位置
                targetPosition = targetHand.position;
            }

            // 设置位置
            transform.position = targetPosition;
        }

        /// <summary>
        /// Looks first for a HandRight or HandLeft component on this object or its children, then
        /// for direct children named GripPoint and then Handle; null makes SyncPosition put the
        /// weapon origin on the hand.
        /// </summary>
        Transform GetGripPoint(bool isRight)
        {
            // 根据武器的Holdable类型获取握持点
            if (isRight)
            {
                HandRight rightHand = GetComponentInChildren<HandRight>();
                if (rightHand != null) return rightHand.transform;
            }
            else
            {
                HandLeft leftHand = GetComponentInChildren<HandLeft>();
                if (leftHand != null) return leftHand.transform;
            }

            // 或者通过名称查找
            Transform foundGrip = transform.Find("GripPoint");
            if (foundGrip != null) return foundGrip;

            // 尝试查找"Handle"
            foundGrip = transform.Find("Handle");
            if (foundGrip != null) return foundGrip;

            return null;
        } 
        
         
    }
}

/*
 * Blocks repeat clicks. On each click of the attached UIButton its collider is disabled, and a
 * coroutine enables it again after Delay seconds.
 */
namespace GalsaNia.Quatatia.Helper
{
    using UnityEngine;

    public class ButtonClickDelay : MonoBehaviour
    {
        public UIButton Button;

        public float Delay = 0.25f;

        private void Start()
        {
            // Replaces any inspector-assigned Button with the UIButton on this object, so one must
            // be present.
            this.Button = this.GetComponent<UIButton>();
            this.Button.onClick.Add(new EventDelegate(this.OnClick));
        }

        private void OnClick()
        {
            // With the collider off NGUI can't deliver another click, so OnClick can't run again
            // until DelayEnable finishes.
            this.Button.GetComponent<Collider>().enabled = false;
            this.StartCoroutine(this.DelayEnable(this.Delay));
        }

        private System.Collections.IEnumerator DelayEnable(float delay)
        {
            yield return new WaitForSeconds(delay);
            this.Button.GetComponent<Collider>().enabled = true;
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace Percent
{
    /// <summary>
    /// 켜져 있는 동안 텍스트 색을 원래 색과 깜빡임 색으로 번갈아 바꿈
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class BlinkColorText : MonoBehaviour
    {
        [SerializeField]
        private Color blinkColor = Color.white;
        [SerializeField]
        private float blinkTime = 0.3f; // 한 색이 유지되는 시간

        private Text text = null;
        private Color originColor;
        private float timer = 0f;

        // 오브젝트가 켜지기 전에 Reset 이 불릴 수 있어 처음 쓸 때 원래 색을 잡음
        private void Init()
        {
            if (text == null)
            {
                text = GetComponent<Text>();
                originColor = text.color;
            }
        }

        private void Update()
        {
            Init();
            timer += Time.unscaledDeltaTime;
            text.color = ((int)(timer / blinkTime) % 2 == 0) ? originColor : blinkColor;
        }

        public void Reset()
        {
            Init();
            timer = 0f;
            text.color = originColor;
        }
    }
}

using UnityEngine;

// 0~255 값으로 색을 만드는 헬퍼
public static class myColor
{
    public static Color GetColor(int r, int g, int b, int a = 255)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }
}

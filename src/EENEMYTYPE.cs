// 적군 종류
public enum EENEMYTYPE
{
    TYPE_01,
    TYPE_02,
    TYPE_03,
    TYPE_04,
    TYPE_05,
    TYPE_BOSS,
    /// <summary>
    /// Underlying values run 0 through 6 in declaration order.
    /// </summary>
    UNIQUEBOSS
}

namespace AldeNor.Clases
{
    /// <summary>
    /// Особые дни смены (варианты смен в SmeniEnter)
    /// </summary>
    public enum KrivDens
    {
        PredPraznikami = 8,
        Prazdniki = 9
    }

    /// <summary>
    /// Типы дней производственного календаря (Holiday.Kind)
    /// </summary>
    public enum TipDnei
    {
        Praznik = 1,
        VihodnoiDen = 2,
        RabochiiDen = 3
    }
}

namespace AldeNor.Clases
{
    /// <summary>
    /// Строка запроса графика: смещение, ключ графика, количество бригад
    /// </summary>
    public class ScheduleTriple<T1, T2, T3>
    {
        public T1 ZaprosGDenPoShab { get; }
        public T2 ZaprosGIdG { get; }
        public T3 ZaprosGKBrigad { get; }

        public ScheduleTriple(T1 denPoShab, T2 idG, T3 kBrigad)
        {
            ZaprosGDenPoShab = denPoShab;
            ZaprosGIdG = idG;
            ZaprosGKBrigad = kBrigad;
        }
    }
}

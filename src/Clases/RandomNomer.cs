namespace AldeNor.Clases
{
    /// <summary>
    /// Случайная строка из латинских букв и цифр (логин и пароль нового аккаунта)
    /// </summary>
    public class RandomNomer
    {
        const string Simvoli = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        public string RandomString { get; } = new string(Enumerable.Range(0, 12).Select(i => Simvoli[Random.Shared.Next(Simvoli.Length)]).ToArray());
    }
}

/*
 * Turns stored codes and dates into display text and color names for data binding, and maps a
 * fixed set of color names to channel bytes. ColorByte is built from a name and exposes four bytes
 * plus two labels. The drawing classes pass it the "Tema" preference and turn the bytes into a
 * fill color. Most converters read value.ToString(), match it against literal text, and otherwise
 * return that text unchanged; every ConvertBack returns value.ToString(). Several converters share
 * one code set, with one giving the label and another the color, so a new code needs a case in
 * each of them.
 */
using Scheduler.Models;
using System.Globalization;

namespace AldeNor.Clases
{
    /// <summary>
    /// Holds an opaque color looked up by name. The constructor's switch compares ColorName with
    /// exact, case-sensitive literals, so "RoyalBlue" matches but "royalblue" does not. A name with
    /// no case leaves all four bytes at 0 and both labels null.
    /// </summary>
    public class ColorByte
    {
        /// <summary>
        /// Every listed name sets this to 255, but both drawables ignore it and pass a literal 255
        /// alpha to Color.FromRgba.
        /// </summary>
        public byte AlphaChannel { get; set; }
        public byte RedChannel { get; set; }
        public byte GreenChannel { get; set; }
        public byte BlueChannel { get; set; }
        /// <summary>
        /// Cyrillic display label for the color; it stays null when the name matched no case.
        /// </summary>
        public string? ColorRus { get; set; }
        /// <summary>
        /// Echoes the matched key exactly, keeping its casing (for example "whiteSmoke"), and stays
        /// null when nothing matched.
        /// </summary>
        public string? ColorEn { get; set; }
        /// <summary>
        /// Each case parses its channel values from literal decimal text with byte.Parse, so every
        /// literal must stay within 0..255 or construction throws OverflowException. The keys mix
        /// casings ("lime", "whiteSmoke", "RoyalBlue", "DimGray"), so callers must pass the exact
        /// spelling.
        /// </summary>
        public ColorByte(string ColorName)
        {
            // A null ColorName matches no case and leaves the object in the same zeroed state as
            // an unknown name, without throwing.
            switch (ColorName)
            {
                case "magenta":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("255");
                        GreenChannel = byte.Parse("0");
                        BlueChannel = byte.Parse("255");
                        ColorRus = "пурпурный";
                        ColorEn = "magenta";
                        break;
                    }

                case "purple":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("128");
                        GreenChannel = byte.Parse("0");
                        BlueChannel = byte.Parse("128");
                        ColorRus = "фиолетовый";
                        ColorEn = "purple";
                        break;
                    }
                case "teal":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("0");
                        GreenChannel = byte.Parse("128");
                        BlueChannel = byte.Parse("128");
                        ColorRus = "зелёно-голубой";
                        ColorEn = "teal";
                        break;
                    }

                case "lime":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("0");
                        GreenChannel = byte.Parse("255");
                        BlueChannel = byte.Parse("0");
                        ColorRus = "салатный";
                        ColorEn = "lime";
                        break;
                    }

                case "brown":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("165");
                        GreenChannel = byte.Parse("42");
                        BlueChannel = byte.Parse("42");
                        ColorRus = "коричневый";
                        ColorEn = "brown";
                        break;
                    }
                case "pink":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("255");
                        GreenChannel = byte.Parse("192");
                        BlueChannel = byte.Parse("203");
                        ColorRus = "розовый";
                        ColorEn = "pink";
                        break;
                    }
                case "orange":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("255");
                        GreenChannel = byte.Parse("165");
                        BlueChannel = byte.Parse("0");
                        ColorRus = "оранжевый";
                        ColorEn = "orange";
                        break;
                    }

                case "blue":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("0");
                        GreenChannel = byte.Parse("0");
                        BlueChannel = byte.Parse("255");
                        ColorRus = "синий";
                        ColorEn = "blue";
                        break;
                    }
                // This is the only key that contains a space, and the lookup needs the space and
                // the lowercase letters exactly as written.
                case "midnight blue":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("25");
                        GreenChannel = byte.Parse("25");
                        BlueChannel = byte.Parse("112");
                        ColorRus = "полуночный синий";
                        ColorEn = "midnight blue";
                        break;
                    }

                // The weekly days-off drawable uses this for days that have an entry.
                case "red":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("255");
                        GreenChannel = byte.Parse("0");
                        BlueChannel = byte.Parse("0");
                        ColorRus = "красный";
                        ColorEn = "red";
                        break;
                    }

                // The weekly days-off drawable uses this for days with no entry. Green here is
                // 0,128,0, while the full-intensity 0,255,0 belongs to "lime".
                case "green":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("0");
                        GreenChannel = byte.Parse("128");
                        BlueChannel = byte.Parse("0");
                        ColorRus = "зелёный";
                        ColorEn = "green";
                        break;
                    }
                case "black":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("0");
                        GreenChannel = byte.Parse("0");
                        BlueChannel = byte.Parse("0");
                        ColorRus = "чёрный";
                        ColorEn = "black";
                        break;
                    }

                case "yellow":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("255");
                        GreenChannel = byte.Parse("255");
                        BlueChannel = byte.Parse("0");
                        ColorRus = "жёлтый";
                        ColorEn = "yellow";
                        break;
                    }
                case "whiteSmoke":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("245");
                        GreenChannel = byte.Parse("245");
                        BlueChannel = byte.Parse("245");
                        ColorRus = "белый дым";
                        ColorEn = "whiteSmoke";
                        break;
                    }

                case "white":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("255");
                        GreenChannel = byte.Parse("255");
                        BlueChannel = byte.Parse("255");
                        ColorRus = "белый";
                        ColorEn = "white";
                        break;
                    }

                // The drawables' "Tema" preference falls back to this exact spelling, so renaming
                // the key changes the default panel color.
                case "RoyalBlue":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("65");
                        GreenChannel = byte.Parse("105");
                        BlueChannel = byte.Parse("255");
                        ColorRus = "королевский голубой";
                        ColorEn = "RoyalBlue";
                        break;
                    }
                case "DimGray":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("105");
                        GreenChannel = byte.Parse("105");
                        BlueChannel = byte.Parse("105");
                        ColorRus = "тёмно-серый";
                        ColorEn = "DimGray";
                        break;
                    }
                // Its channels of 53,53,53 are darker than DimGray's 105,105,105.
                case "DarkGray":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("53");
                        GreenChannel = byte.Parse("53");
                        BlueChannel = byte.Parse("53");
                        ColorRus = "чёрно-серый";
                        ColorEn = "DarkGray";
                        break;
                    }
                case "gold":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("255");
                        GreenChannel = byte.Parse("215");
                        BlueChannel = byte.Parse("0");
                        ColorRus = "золотой";
                        ColorEn = "gold";
                        break;
                    }
                case "yellowGreen":
                    {
                        AlphaChannel = byte.Parse("255");
                        RedChannel = byte.Parse("154");
                        GreenChannel = byte.Parse("205");
                        BlueChannel = byte.Parse("50");
                        ColorRus = "жёлто-зелёный";
                        ColorEn = "yellowGreen";
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Renders a date for display, and turns either end of the DateTime range into the literal
    /// "Неограничено" instead of a date.
    /// </summary>
    public class DateTimeToLocalDateConverter : IValueConverter
    {
        /// <summary>
        /// ru-RU format info used to parse the value's text back into a DateTime; each converter
        /// instance creates its own copy once.
        /// </summary>
        DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;

        /// <summary>
        /// Both sentinel checks compare against value.ToString(), which formats with the current
        /// culture. They only match when that culture writes day.month.year followed by a 24-hour
        /// time with seconds, as ru-RU does for DateTime.MaxValue and DateTime.MinValue. A null
        /// value throws NullReferenceException on the first ToString.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.ToString() == "31.12.9999 23:59:59")
            {
                return "Неограничено";
            }
            else if (value.ToString() == "01.01.0001 00:00:00")
            {
                return "Неограничено";
            }
            else
            {
                // Every other value round-trips through text: the current-culture string is parsed
                // with ru-RU rules and reformatted as "dd.MMMM.yyyy". The full month name comes
                // from the current culture because no provider is passed. Text that ru-RU cannot
                // parse throws FormatException.
                return DateTime.Parse(value.ToString(), my_ru_Ru).ToString("dd.MMMM.yyyy");
            }
        }

        /// <summary>
        /// Returns the bound value's text as is; it neither rebuilds a DateTime nor maps the
        /// sentinel label back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }
    }
    /// <summary>
    /// Uses the same sentinel handling and "dd.MMMM.yyyy" output as DateTimeToLocalDateConverter,
    /// with its own ru-RU format instance.
    /// </summary>
    public class PodpiskiKalendarDateConverter : IValueConverter
    {
        DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.ToString() == "31.12.9999 23:59:59")
            {
                return "Неограничено";
            }
            else if (value.ToString() == "01.01.0001 00:00:00")
            {
                return "Неограничено";
            }
            else
            {
                return DateTime.Parse(value.ToString(), my_ru_Ru).ToString("dd.MMMM.yyyy");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }
    }
    /// <summary>
    /// Differs from the two converters above only in its final format, so the time of day is kept
    /// in the output.
    /// </summary>
    public class PodpiskiParamDateConverter : IValueConverter
    {
        DateTimeFormatInfo my_ru_Ru = new CultureInfo("ru-RU").DateTimeFormat;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value.ToString() == "31.12.9999 23:59:59")
            {
                return "Неограничено";
            }
            else if (value.ToString() == "01.01.0001 00:00:00")
            {
                return "Неограничено";
            }
            else
            {
                // "g" gives the current culture's short date plus short time, which drops the
                // seconds.
                return DateTime.Parse(value.ToString(), my_ru_Ru).ToString("g");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }
    }
    /// <summary>
    /// Maps the codes 0, 1, 2, 3 and 1000 to Cyrillic labels. PerevodColorConverter colors the same
    /// codes, so a new code needs a case in both.
    /// </summary>
    public class PerevodTipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The switch works on text, so an int 2 and a string "2" hit the same case, while "02"
            // or " 2" fall through.
            string str = value.ToString();
            // This is preset to the input text so that an unmatched code is shown as itself; for
            // example, 7 comes out as "7".
            string outStr = value.ToString();
            switch (str)
            {
                case "0":
                    {
                        outStr = "Перемещение";
                        break;
                    }
                case "1":
                    {
                        outStr = "Отгул";
                        break;
                    }
                case "2":
                    {
                        outStr = "Отпуск";
                        break;
                    }
                case "3":
                    {
                        outStr = "Больничный";
                        break;
                    }
                case "1000":
                    {
                        outStr = "Смена особая";
                        break;
                    }
            }
            return outStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }

    }
    /// <summary>
    /// Labels codes 1 to 3, the same set GrafikColorConverter colors. Code 0 has no case and comes
    /// back as "0".
    /// </summary>
    public class ShablonTipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value.ToString();
            string outStr = value.ToString();
            switch (str)
            {
                case "1":
                    {
                        outStr = "Сменный";
                        break;

                    }
                case "2":
                    {
                        outStr = "Сменный со смещением";
                        break;

                    }
                case "3":
                    {
                        outStr = "Недельный";
                        break;
                    }
            }

            return outStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }
    }
    /// <summary>
    /// Labels codes 0 to 3 plus 10 and 11. Because of the gap, codes 4 through 9 come back as their
    /// own digits.
    /// </summary>
    public class SvoiTipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value.ToString();
            string outStr = value.ToString();
            switch (str)
            {
                case "0":
                    {
                        outStr = "Предустановленный";
                        break;

                    }
                case "1":
                    {
                        outStr = "Доступный";
                        break;

                    }
                case "2":
                    {
                        outStr = "Скачанный";
                        break;

                    }
                case "3":
                    {
                        outStr = "Подписка";
                        break;

                    }
                case "10":
                    {
                        outStr = "Ложный";
                        break;

                    }
                case "11":
                    {
                        outStr = "Приватный";
                        break;
                    }
            }
            return outStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }
    }
    /// <summary>
    /// Labels codes 0, 1 and 2; any other value is returned as its text.
    /// </summary>
    public class GrafikSvoiConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value.ToString();
            string outStr = value.ToString();
            switch (str)
            {
                case "0":
                    {
                        outStr = "Демопример";
                        break;

                    }
                case "1":
                    {
                        outStr = "Созданный";
                        break;

                    }
                case "2":
                    {
                        outStr = "Скачанный";
                        break;
                    }
            }
            return outStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }
    }

    /// <summary>
    /// Labels codes 1 to 3, the same set PrazdnikColorConverter colors, so both need updating
    /// together.
    /// </summary>
    public class PrazdnikTipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value.ToString();
            string outStr = value.ToString();
            switch (str)
            {
                case "1":
                    {
                        outStr = "Праздничный";
                        break;

                    }
                case "2":
                    {
                        outStr = "Переносной нерабочий";
                        break;

                    }
                case "3":
                    {
                        outStr = "Переносной рабочий";
                        break;
                    }
            }

            return outStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }
    }

    /// <summary>
    /// Labels 0 and 1. A bool bound here yields "True" or "False", which match neither case and are
    /// returned unchanged.
    /// </summary>
    public class PrazdnikVichodnoiConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value.ToString();
            string outStr = value.ToString();
            switch (str)
            {
                case "0":
                    {
                        outStr = "Праздник рабочий";
                        break;

                    }
                case "1":
                    {
                        outStr = "Праздник нерабочий";
                        break;

                    }
            }
            return outStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }
    }

    /// <summary>
    /// Colors an id relative to AppGlobals.Autor: 0 gives "RoyalBlue", the current Autor.Id gives
    /// "LimeGreen", and any other number gives "Orange". With an Autor.Id of 5, the inputs 0, 5 and
    /// 9 give RoyalBlue, LimeGreen and Orange.
    /// </summary>
    public class AuIdColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // int.Parse on the text throws FormatException for non-numeric input and
            // OverflowException for values outside the int range.
            int num = int.Parse(value.ToString());
            string outStr = value.ToString();
            if (num == 0)
            {
                outStr = "RoyalBlue";
            }
            else if (num == AppGlobals.Autor.Id)
            {
                outStr = "LimeGreen";
            }
            else if (num != AppGlobals.Autor.Id)
            {
                outStr = "Orange";
            }
            return outStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }
    }

    /// <summary>
    /// Gives color names for codes 1 to 3, matching ShablonTipConverter's labels; unmatched codes
    /// come back as their digits.
    /// </summary>
    public class GrafikColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value.ToString();
            string outStr = value.ToString();
            switch (str)
            {
                case "1":
                    {
                        outStr = "Brown";
                        break;
                    }
                case "2":
                    {
                        outStr = "Orange";
                        break;
                    }
                case "3":
                    {
                        outStr = "Purple";
                        break;
                    }
            }
            return outStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }
    }
    /// <summary>
    /// Uses the same five codes as PerevodTipConverter, each with its own color name; 1000 maps to
    /// "Teal".
    /// </summary>
    public class PerevodColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value.ToString();
            string outStr = value.ToString();
            switch (str)
            {
                case "0":
                    {
                        outStr = "Brown";
                        break;
                    }
                case "1":
                    {
                        outStr = "Aqua";
                        break;
                    }
                case "2":
                    {
                        outStr = "Lime";
                        break;
                    }
                case "3":
                    {
                        outStr = "Red";
                        break;
                    }
                case "1000":
                    {
                        outStr = "Teal";
                        break;
                    }
            }
            return outStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }
    }
    /// <summary>
    /// Gives colors for PrazdnikTipConverter's codes 1 to 3.
    /// </summary>
    public class PrazdnikColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value.ToString();
            string outStr = value.ToString();
            switch (str)
            {
                case "1":
                    {
                        outStr = "Red";
                        break;
                    }
                case "2":
                    {
                        outStr = "Coral";
                        break;
                    }
                case "3":
                    {
                        outStr = "Maroon";
                        break;
                    }
            }
            return outStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }
    }
    /// <summary>
    /// Codes 0 and 10 both give "RoyalBlue", so the color alone does not tell them apart; 1 gives
    /// "LimeGreen" and 2 gives "Red".
    /// </summary>
    public class PodpiskiColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value.ToString();
            string outStr = value.ToString();
            switch (str)
            {
                case "0":
                    {
                        outStr = "RoyalBlue";
                        break;
                    }
                case "1":
                    {
                        outStr = "LimeGreen";
                        break;
                    }
                case "2":
                    {
                        outStr = "Red";
                        break;
                    }
                case "10":
                    {
                        outStr = "RoyalBlue";
                        break;
                    }
            }
            return outStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }
    }
    /// <summary>
    /// Gives colors for the 0/1 codes that GrafikPoiskAktualConverter labels.
    /// </summary>
    public class GrafikPoiskColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value.ToString();
            string outStr = value.ToString();
            switch (str)
            {
                case "0":
                    {
                        outStr = "LimeGreen";
                        break;
                    }
                case "1":
                    {
                        outStr = "Coral";
                        break;
                    }
            }

            return outStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }
    }

    /// <summary>
    /// Labels codes 0 and 1; GrafikPoiskColorConverter colors the same pair.
    /// </summary>
    public class GrafikPoiskAktualConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string str = value.ToString();
            string outStr = value.ToString();
            switch (str)
            {
                case "0":
                    {
                        outStr = "Действующий";
                        break;
                    }
                case "1":
                    {
                        outStr = "Архивный";
                        break;
                    }
            }
            return outStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }
    }
}

// Stand-in for NPinyin, which no package registry here serves. It returns initials only: the
// upper-case pinyin initial of a GB2312 level-1 hanzi, found from the GB2312 code ranges (those
// hanzi are ordered by pinyin), and the character itself for anything else. Its callers
// (Common.GetInitial, Common.GetInitials) take only the first letter.
using System.Text;

namespace NPinyin
{
    public static class Pinyin
    {
        private const string Initials = "ABCDEFGHJKLMNOPQRSTWXYZ";
        private static readonly int[] RangeStarts =
        {
            0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC, 0xC2E8,
            0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1
        };
        private const int RangeEnd = 0xD7F9;

        public static string GetPinyin(char ch)
        {
            byte[] bytes = Encoding.GetEncoding("gb2312").GetBytes(new char[] { ch });
            if (bytes.Length == 2)
            {
                int code = (bytes[0] << 8) | bytes[1];
                if (code >= RangeStarts[0] && code <= RangeEnd && bytes[1] >= 0xA1)
                {
                    for (int i = RangeStarts.Length - 1; i >= 0; i--)
                    {
                        if (code >= RangeStarts[i])
                        {
                            return Initials[i].ToString();
                        }
                    }
                }
            }
            return ch.ToString();
        }
    }
}

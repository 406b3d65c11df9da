/*
 * Names integer codes in nested constant classes so callers compare plain ints against them;
 * McMapIcon, for one, checks a row's EVENT_TYPE against EventType.Sub to pick its badge sprite.
 */
using UnityEngine;

public class McEventMaster
{
    public class EventType
    {
        public const int Main = 0;
        public const int Ending = 1;
        public const int Sub = 2;
    }

    public class UnlockType
    {
        public const int None = 0;
        public const int ReadEvent = 1;
        public const int UnreadEvent = 2;
    }

    /// <summary>
    /// ID 
    /// </summary>
    public class MapId
    {
        public const int Kinoko = 0;
        public const int Kyoushitu = 1;
        public const int Rouka = 2;
        public const int Pool = 3;
        public const int Shokudou = 4;
        public const int Koumon = 5;
        public const int Tosho = 6;
        public const int Nakaniwa = 7;
        public const int TaikukanUra = 8;
        public const int Kougai = 9;
    }
}

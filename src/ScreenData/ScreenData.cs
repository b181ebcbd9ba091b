/*
 * Serializable screen record with id, scene name, ScreenType and load flags, plus id constants and
 * the ScreenType enumeration.
 */
using System;

namespace ScreenData
{
    [Serializable]
    public struct Screen
    {
        /// <summary>
        /// These ids are numbered apart from ScreenType: Stage is 4 here while STAGE is 7 in the
        /// enum.
        /// </summary>
        public const int Empty = 0;
        public const int Logo = 1;
        public const int Main = 2;
        public const int jiki_select = 3;
        public const int Stage = 4;
        public const int Ending = 101;
        public const int Ranking = 201;

        public int id;
        public string SceneName;
        public ScreenType type;
        public bool isLoaded;
        public bool isFastLoad;
        public bool isFirstHalf;
    }

    [Serializable]
    public enum ScreenType
    {
        NULL = 0,
        LOGO = 1,
        TITLE = 2,
        JIKI_SELECT = 3,
        ENDING = 4,
        STAFF_ROLL = 5,
        RANKING = 6,
        STAGE = 7,
        MAX = 8,
    }
}

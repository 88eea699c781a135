/*
 * Dialogue portraits: the no-face values are negative, and the faces count up from 0 in groups by
 * character.
 */
namespace Bleed_II
{
    public enum DialogueFaceType
    {
        /// <summary>
        /// NoFace sits far below the other no-face values, at -99 rather than -4.
        /// </summary>
        NoFace = -99,
        NoFacePlucky = -3,
        NoFaceRival = -2,
        NoFaceWryn = -1,

        //Wryn
        WrynNeutral = 0,
        WrynHappy,//1
        WrynVeryHappy,//2
        WrynAngry,//3
        WrynShocked,//4
        WrynSad,//5
        WrynVeryAwkward,//6
        WrynOverjoyed,//7
        WrynTimid,//8
        WrynVerySad,//9
        WrynAwkward,//10
        WrynProud,//11

        //Rival
        RivalNeutral,//12
        RivalShout,//13
        RivalAngry,//14
        RivalLaugh,//15
        RivalHappy,//16
        RivalTimid,//17
        RivalSilent,//18

        //Valentine
        ValentineNeutral,//19
        ValentineAnnoyed,//20
        ValentineMoreAnnoyed,//21
        ValentineAngry,//22

        //ClawedGirl
        ClawedGirl,//23

        //Plucky
        PluckyHappy,//24
        PluckyVeryHappy,//25
        PluckyNervous,//26
        PluckyTimid,//27
        PluckyScared,//28
        PluckyIntense,//29
        PluckyNeutral,//30

        //White
        White = 35,
    }
}

#region USING STATEMENTS
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Steamworks;
#endregion

namespace Bleed_II.EndlessMode {
    public class EEnv_Virtual : EndlessEnvironment {
        // --- FIELDS ---
        #region FIELDS
        EndlessEnvironmentType envTypeA = EndlessEnvironmentType.SizeOf;
        EndlessEnvironmentType envTypeB = EndlessEnvironmentType.SizeOf;
        float[] _hybridTimerModifier = new float[] { 1.25f, 1.1f, 1f, 1f };
        #endregion

        // --- CONSTRUCTORS ---
        #region CONSTRUCTORS
        public EEnv_Virtual(EndlessEnvironmentType envTypeA, EndlessEnvironmentType envTypeB) {
            // This is the tileset that will be used on this map
            tileSet = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/0_debug");

            // Visual Elements
            initializeVisualElements();

            this.envTypeA = envTypeA;
            this.envTypeB = envTypeB;

            // Level zoom can be overridden here, if you wish
            levelZoom = 0.5f;

            if (envTypeA == EndlessEnvironmentType.Organic
            || envTypeB == EndlessEnvironmentType.Organic || envTypeA == EndlessEnvironmentType.Tumble
            || envTypeB == EndlessEnvironmentType.Tumble) {
                levelZoom = 0.48f; // Unfair view, even at Range 1 view
            }

            // Here you can specify which file name to use when referencing the level theme
            // If you don't you'll later need to manually set the MusicTrack nonetheless
            musicTrack = MIRIZOEndlessModeEngine.GetMusicTrack(this.envTypeA);
        }
        #endregion

        // --- ENVIRONMENT REFERENCE DATA ---
        #region ENVIRONMENT REFERENCE DATA
        /// <summary> The environment's primary fill texture. </summary>
        protected override int fillTile_FG { get { return 34; } }
        /// <summary> To autotile, remember to change the value returned by the functions with the name as indicated. These defaults will be replaced </summary>
        public override int Tile_Solid { get { return 34; } }
        /// <summary> To autotile, remember to change the value returned by the functions with the name as indicated. These defaults will be replaced </summary>
        public override int Tile_EdgeL { get { return 33; } }
        /// <summary> To autotile, remember to change the value returned by the functions with the name as indicated. These defaults will be replaced </summary>
        public override int Tile_EdgeR { get { return 35; } }
        /// <summary> To autotile, remember to change the value returned by the functions with the name as indicated. These defaults will be replaced </summary>
        public override int Tile_EdgeT { get { return 18; } }
        /// <summary> To autotile, remember to change the value returned by the functions with the name as indicated. These defaults will be replaced </summary>
        public override int Tile_EdgeB { get { return 50; } }
        /// <summary> To autotile, remember to change the value returned by the functions with the name as indicated. These defaults will be replaced </summary>
        public override int Tile_InsideCornerTL { get { return 37; } }
        /// <summary> To autotile, remember to change the value returned by the functions with the name as indicated. These defaults will be replaced </summary>
        public override int Tile_InsideCornerTR { get { return 36; } }
        /// <summary> To autotile, remember to change the value returned by the functions with the name as indicated. These defaults will be replaced </summary>
        public override int Tile_InsideCornerBL { get { return 21; } }
        /// <summary> To autotile, remember to change the value returned by the functions with the name as indicated. These defaults will be replaced </summary>
        public override int Tile_InsideCornerBR { get { return 20; } }
        /// <summary> To autotile, remember to change the value returned by the functions with the name as indicated. These defaults will be replaced </summary>
        public override int Tile_OutsideCornerTL { get { return 17; } }
        /// <summary> To autotile, remember to change the value returned by the functions with the name as indicated. These defaults will be replaced </summary>
        public override int Tile_OutsideCornerTR { get { return 19; } }
        /// <summary> To autotile, remember to change the value returned by the functions with the name as indicated. These defaults will be replaced </summary>
        public override int Tile_OutsideCornerBL { get { return 49; } }
        /// <summary> To autotile, remember to change the value returned by the functions with the name as indicated. These defaults will be replaced </summary>
        public override int Tile_OutsideCornerBR { get { return 51; } }

        public override EndlessEnvironmentType GetEnvironmentType() {
            // If we don't have a secondary environment assigned
            if (envTypeB == EndlessEnvironmentType.SizeOf) {
                return envTypeA;
            }

            if (MIRIZOEndlessModeEngine.GetRandomBool()) {
                return envTypeA;
            }

            return envTypeB;
        }

        /// <summary> Each tile has a "Mirror" tile. Each of these tiles should be the same image, but just mirrored on the x axis </summary>
        protected override void initializeMirrorMap() {
            tilesetMirrorMap.Clear();

            // Do not edit below this part
            tilesetMirrorMap.Add(17, 19);
            tilesetMirrorMap.Add(18, 18);
            tilesetMirrorMap.Add(19, 17);
            tilesetMirrorMap.Add(20, 21);
            tilesetMirrorMap.Add(21, 20);
            tilesetMirrorMap.Add(22, 25);
            tilesetMirrorMap.Add(23, 24);
            tilesetMirrorMap.Add(24, 23);
            tilesetMirrorMap.Add(25, 22);
            tilesetMirrorMap.Add(26, 29);
            tilesetMirrorMap.Add(27, 28);
            tilesetMirrorMap.Add(28, 27);
            tilesetMirrorMap.Add(29, 26);
            tilesetMirrorMap.Add(33, 35);
            tilesetMirrorMap.Add(34, 34);
            tilesetMirrorMap.Add(35, 33);
            tilesetMirrorMap.Add(36, 37);
            tilesetMirrorMap.Add(37, 36);
            tilesetMirrorMap.Add(38, 41);
            tilesetMirrorMap.Add(39, 40);
            tilesetMirrorMap.Add(40, 39);
            tilesetMirrorMap.Add(41, 38);
            tilesetMirrorMap.Add(42, 45);
            tilesetMirrorMap.Add(43, 44);
            tilesetMirrorMap.Add(44, 43);
            tilesetMirrorMap.Add(45, 42);
            tilesetMirrorMap.Add(49, 51);
            tilesetMirrorMap.Add(50, 50);
            tilesetMirrorMap.Add(51, 49);
            tilesetMirrorMap.Add(65, 67);
            tilesetMirrorMap.Add(66, 66);
            tilesetMirrorMap.Add(67, 65);
            tilesetMirrorMap.Add(68, 69);
            tilesetMirrorMap.Add(69, 68);
            tilesetMirrorMap.Add(70, 73);
            tilesetMirrorMap.Add(71, 72);
            tilesetMirrorMap.Add(72, 71);
            tilesetMirrorMap.Add(73, 70);
            tilesetMirrorMap.Add(74, 77);
            tilesetMirrorMap.Add(75, 76);
            tilesetMirrorMap.Add(76, 75);
            tilesetMirrorMap.Add(77, 74);
            tilesetMirrorMap.Add(78, 80);
            tilesetMirrorMap.Add(79, 79);
            tilesetMirrorMap.Add(80, 78);
            tilesetMirrorMap.Add(81, 83);
            tilesetMirrorMap.Add(82, 82);
            tilesetMirrorMap.Add(83, 81);
            tilesetMirrorMap.Add(84, 85);
            tilesetMirrorMap.Add(85, 84);
            tilesetMirrorMap.Add(86, 89);
            tilesetMirrorMap.Add(87, 88);
            tilesetMirrorMap.Add(88, 87);
            tilesetMirrorMap.Add(89, 86);
            tilesetMirrorMap.Add(90, 93);
            tilesetMirrorMap.Add(91, 92);
            tilesetMirrorMap.Add(92, 91);
            tilesetMirrorMap.Add(93, 90);
            tilesetMirrorMap.Add(94, 96);
            tilesetMirrorMap.Add(95, 95);
            tilesetMirrorMap.Add(96, 94);
            tilesetMirrorMap.Add(97, 99);
            tilesetMirrorMap.Add(98, 98);
            tilesetMirrorMap.Add(99, 97);
            tilesetMirrorMap.Add(100, 101);
            tilesetMirrorMap.Add(101, 100);
            tilesetMirrorMap.Add(102, 103);
            tilesetMirrorMap.Add(103, 102);
            tilesetMirrorMap.Add(104, 105);
            tilesetMirrorMap.Add(105, 104);
            tilesetMirrorMap.Add(106, 107);
            tilesetMirrorMap.Add(107, 106);
            tilesetMirrorMap.Add(108, 178);
            tilesetMirrorMap.Add(109, 162);
            tilesetMirrorMap.Add(110, 112);
            tilesetMirrorMap.Add(111, 111);
            tilesetMirrorMap.Add(112, 110);
            tilesetMirrorMap.Add(113, 115);
            tilesetMirrorMap.Add(114, 114);
            tilesetMirrorMap.Add(115, 113);
            tilesetMirrorMap.Add(116, 117);
            tilesetMirrorMap.Add(117, 116);
            tilesetMirrorMap.Add(118, 121);
            tilesetMirrorMap.Add(119, 120);
            tilesetMirrorMap.Add(120, 119);
            tilesetMirrorMap.Add(121, 118);
            tilesetMirrorMap.Add(122, 125);
            tilesetMirrorMap.Add(123, 124);
            tilesetMirrorMap.Add(124, 123);
            tilesetMirrorMap.Add(125, 122);
            tilesetMirrorMap.Add(126, 128);
            tilesetMirrorMap.Add(127, 127);
            tilesetMirrorMap.Add(128, 126);
            tilesetMirrorMap.Add(129, 131);
            tilesetMirrorMap.Add(130, 130);
            tilesetMirrorMap.Add(131, 129);
            tilesetMirrorMap.Add(132, 133);
            tilesetMirrorMap.Add(133, 132);
            tilesetMirrorMap.Add(134, 137);
            tilesetMirrorMap.Add(135, 136);
            tilesetMirrorMap.Add(136, 135);
            tilesetMirrorMap.Add(137, 134);
            tilesetMirrorMap.Add(138, 141);
            tilesetMirrorMap.Add(139, 140);
            tilesetMirrorMap.Add(140, 139);
            tilesetMirrorMap.Add(141, 138);
            tilesetMirrorMap.Add(142, 144);
            tilesetMirrorMap.Add(143, 143);
            tilesetMirrorMap.Add(144, 142);
            tilesetMirrorMap.Add(145, 147);
            tilesetMirrorMap.Add(146, 146);
            tilesetMirrorMap.Add(147, 145);
            tilesetMirrorMap.Add(148, 149);
            tilesetMirrorMap.Add(149, 148);
            tilesetMirrorMap.Add(150, 151);
            tilesetMirrorMap.Add(151, 150);
            tilesetMirrorMap.Add(152, 153);
            tilesetMirrorMap.Add(153, 152);
            tilesetMirrorMap.Add(154, 155);
            tilesetMirrorMap.Add(155, 154);
            tilesetMirrorMap.Add(156, 179);
            tilesetMirrorMap.Add(157, 163);
            tilesetMirrorMap.Add(158, 160);
            tilesetMirrorMap.Add(159, 159);
            tilesetMirrorMap.Add(160, 158);
            tilesetMirrorMap.Add(162, 109);
            tilesetMirrorMap.Add(163, 157);
            tilesetMirrorMap.Add(164, 180);
            tilesetMirrorMap.Add(165, 181);
            tilesetMirrorMap.Add(166, 182);
            tilesetMirrorMap.Add(167, 167);
            tilesetMirrorMap.Add(168, 184);
            tilesetMirrorMap.Add(169, 185);
            tilesetMirrorMap.Add(173, 176);
            tilesetMirrorMap.Add(174, 175);
            tilesetMirrorMap.Add(175, 174);
            tilesetMirrorMap.Add(176, 173);
            tilesetMirrorMap.Add(178, 108);
            tilesetMirrorMap.Add(179, 156);
            tilesetMirrorMap.Add(180, 164);
            tilesetMirrorMap.Add(181, 165);
            tilesetMirrorMap.Add(182, 166);
            tilesetMirrorMap.Add(183, 183);
            tilesetMirrorMap.Add(184, 168);
            tilesetMirrorMap.Add(185, 169);
            tilesetMirrorMap.Add(189, 192);
            tilesetMirrorMap.Add(190, 191);
            tilesetMirrorMap.Add(191, 190);
            tilesetMirrorMap.Add(192, 189);
            tilesetMirrorMap.Add(193, 193);
            tilesetMirrorMap.Add(194, 194);
            tilesetMirrorMap.Add(195, 195);
            tilesetMirrorMap.Add(196, 196);
            tilesetMirrorMap.Add(197, 197);
            tilesetMirrorMap.Add(198, 198);
            tilesetMirrorMap.Add(199, 199);
            tilesetMirrorMap.Add(200, 200);
            tilesetMirrorMap.Add(201, 201);
            tilesetMirrorMap.Add(202, 202);
            tilesetMirrorMap.Add(203, 204);
            tilesetMirrorMap.Add(204, 203);
            tilesetMirrorMap.Add(205, 208);
            tilesetMirrorMap.Add(206, 207);
            tilesetMirrorMap.Add(207, 206);
            tilesetMirrorMap.Add(208, 205);
            tilesetMirrorMap.Add(209, 209);
            tilesetMirrorMap.Add(210, 210);
            tilesetMirrorMap.Add(211, 211);
            tilesetMirrorMap.Add(212, 212);
            tilesetMirrorMap.Add(213, 213);
            tilesetMirrorMap.Add(214, 214);
            tilesetMirrorMap.Add(215, 215);
            tilesetMirrorMap.Add(216, 216);
            tilesetMirrorMap.Add(217, 217);
            tilesetMirrorMap.Add(218, 218);
            tilesetMirrorMap.Add(219, 219);
            tilesetMirrorMap.Add(220, 220);
            tilesetMirrorMap.Add(221, 224);
            tilesetMirrorMap.Add(222, 223);
            tilesetMirrorMap.Add(223, 222);
            tilesetMirrorMap.Add(224, 221);
            tilesetMirrorMap.Add(225, 226);
            tilesetMirrorMap.Add(226, 225);
            tilesetMirrorMap.Add(227, 228);
            tilesetMirrorMap.Add(228, 227);
            tilesetMirrorMap.Add(229, 229);
            tilesetMirrorMap.Add(230, 231);
            tilesetMirrorMap.Add(231, 230);
            tilesetMirrorMap.Add(232, 233);
            tilesetMirrorMap.Add(233, 232);
            tilesetMirrorMap.Add(234, 235);
            tilesetMirrorMap.Add(235, 234);
            tilesetMirrorMap.Add(236, 237);
            tilesetMirrorMap.Add(237, 236);
            tilesetMirrorMap.Add(238, 240);
            tilesetMirrorMap.Add(239, 239);
            tilesetMirrorMap.Add(240, 238);
            tilesetMirrorMap.Add(241, 242);
            tilesetMirrorMap.Add(242, 241);
            tilesetMirrorMap.Add(243, 244);
            tilesetMirrorMap.Add(244, 243);
            tilesetMirrorMap.Add(245, 245);
            tilesetMirrorMap.Add(246, 246);
            tilesetMirrorMap.Add(247, 247);
            tilesetMirrorMap.Add(248, 249);
            tilesetMirrorMap.Add(249, 248);
            tilesetMirrorMap.Add(250, 250);
            tilesetMirrorMap.Add(251, 251);
            tilesetMirrorMap.Add(252, 253);
            tilesetMirrorMap.Add(253, 252);
            tilesetMirrorMap.Add(254, 256);
            tilesetMirrorMap.Add(255, 255);
            tilesetMirrorMap.Add(256, 254);
            tilesetMirrorMap.Add(257, 258);
            tilesetMirrorMap.Add(258, 257);
            tilesetMirrorMap.Add(259, 260);
            tilesetMirrorMap.Add(260, 259);
            tilesetMirrorMap.Add(261, 261);
            tilesetMirrorMap.Add(262, 263);
            tilesetMirrorMap.Add(263, 262);
            tilesetMirrorMap.Add(264, 265);
            tilesetMirrorMap.Add(265, 264);
            tilesetMirrorMap.Add(266, 267);
            tilesetMirrorMap.Add(267, 266);
            tilesetMirrorMap.Add(268, 269);
            tilesetMirrorMap.Add(269, 268);
            tilesetMirrorMap.Add(270, 272);
            tilesetMirrorMap.Add(271, 271);
            tilesetMirrorMap.Add(272, 270);
            tilesetMirrorMap.Add(273, 274);
            tilesetMirrorMap.Add(274, 273);
            tilesetMirrorMap.Add(275, 276);
            tilesetMirrorMap.Add(276, 275);
            tilesetMirrorMap.Add(277, 277);
            tilesetMirrorMap.Add(278, 278);
            tilesetMirrorMap.Add(279, 279);
            tilesetMirrorMap.Add(280, 281);
            tilesetMirrorMap.Add(281, 280);
            tilesetMirrorMap.Add(282, 282);
            tilesetMirrorMap.Add(283, 283);
            tilesetMirrorMap.Add(284, 285);
            tilesetMirrorMap.Add(285, 284);
            tilesetMirrorMap.Add(286, 288);
            tilesetMirrorMap.Add(287, 287);
            tilesetMirrorMap.Add(288, 286);
            tilesetMirrorMap.Add(289, 290);
            tilesetMirrorMap.Add(290, 289);
            tilesetMirrorMap.Add(291, 292);
            tilesetMirrorMap.Add(292, 291);
            tilesetMirrorMap.Add(293, 293);
            tilesetMirrorMap.Add(294, 295);
            tilesetMirrorMap.Add(295, 294);
            tilesetMirrorMap.Add(296, 297);
            tilesetMirrorMap.Add(297, 296);
            tilesetMirrorMap.Add(298, 299);
            tilesetMirrorMap.Add(299, 298);
            tilesetMirrorMap.Add(300, 301);
            tilesetMirrorMap.Add(301, 300);
            tilesetMirrorMap.Add(302, 304);
            tilesetMirrorMap.Add(303, 303);
            tilesetMirrorMap.Add(304, 302);
            tilesetMirrorMap.Add(305, 306);
            tilesetMirrorMap.Add(306, 305);
            tilesetMirrorMap.Add(307, 308);
            tilesetMirrorMap.Add(308, 307);
            tilesetMirrorMap.Add(309, 309);
            tilesetMirrorMap.Add(310, 310);
            tilesetMirrorMap.Add(311, 311);
            tilesetMirrorMap.Add(312, 313);
            tilesetMirrorMap.Add(313, 312);
            tilesetMirrorMap.Add(314, 314);
            tilesetMirrorMap.Add(315, 315);
            tilesetMirrorMap.Add(316, 317);
            tilesetMirrorMap.Add(317, 316);
            tilesetMirrorMap.Add(318, 320);
            tilesetMirrorMap.Add(319, 319);
            tilesetMirrorMap.Add(320, 318);
            // Do not edit above this part
        }
        #endregion

        // --- GET CHUNKS ---
        #region GET CHUNKS
        protected override EChunk_Cap getRandomChunk_Cap() {
            // Gets a random cap chunk based on rng. Caps are usually only used at the start/end of a map

            switch (MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 5)) {
                case 0: return new EC_Virtual_Cap1();
                case 1: return new EC_Virtual_Cap2();
                case 2: return new EC_Virtual_Cap3();
                case 3: return new EC_Virtual_Cap4();
                default: return new EC_Virtual_Cap5();
            }
        }

        protected override EChunk_Safe getRandomChunk_Safe() {
            // Gets a random safe chunk based on rng
            // Safe chunks are passable chunks containing no enemies or other hazards

            switch (MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 8)) {
                case 0: return new EC_Virtual_Safe1();
                case 1: return new EC_Virtual_Safe1Open();
                case 2: return new EC_Virtual_Safe2();
                case 3: return new EC_Virtual_Safe2Open();
                case 4: return new EC_Virtual_Safe3();
                case 5: return new EC_Virtual_Safe3Open();
                case 6: return new EC_Virtual_Safe4();
                default: return new EC_Virtual_Safe4Open();
            }
        }

        protected override EChunk_Vertical getRandomChunk_Vertical() {
            // Gets a random vertical chunk based on rng
            // Vertical chunks are a lot of height, ideally to re-introduce players to traversal learnt in standard chunks

            switch (MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 4)) {
                case 0: return new EC_Virtual_Vertical1();
                case 1: return new EC_Virtual_Vertical2();
                case 2: return new EC_Virtual_Vertical3();
                default: return new EC_Virtual_Vertical4();
            }
        }

        protected override EChunk_UTurn getRandomChunk_UTurn() {
            // Gets a random U-Turn based on rng
            // U-Turns have to potential to act as either a regular chunk or a hazard chunk

            switch (MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 4)) {
                case 0: return new EC_Virtual_UTurn1();
                case 1: return new EC_Virtual_UTurn2();
                case 2: return new EC_Virtual_UTurn3();
                default: return new EC_Virtual_UTurn4();
            }
        }

        protected override EChunk_Boss getRandomChunk_Boss() {
            // Gets a random boss chunk based on rng

            switch (MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 5)) {
                case 0: return new EC_Virtual_Boss1();
                case 1: return new EC_Virtual_Boss2();
                case 2: return new EC_Virtual_Boss3();
                case 3: return new EC_Virtual_Boss4();
                default: return new EC_Virtual_Boss5();
            }
        }

        protected override EChunk_Standard getRandomChunk_Standard() {
            // Gets a random standard chunk based on rng
            // Standard chunks are the cookie-cutter chunks that make up the majority of a map

            switch (MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 18)) {
                case 0: return new EC_Virtual_Standard1();
                case 1: return new EC_Virtual_Standard2();
                case 2: return new EC_Virtual_Standard3();
                case 3: return new EC_Virtual_Standard4();
                case 4: return new EC_Virtual_Standard5();
                case 5: return new EC_Virtual_Standard6();
                case 6: return new EC_Virtual_Standard7();
                case 7: return new EC_Virtual_Standard8();
                case 8: return new EC_Virtual_Standard9();
                case 9: return new EC_Virtual_Standard10();
                case 10: return new EC_Virtual_Standard11();
                case 11: return new EC_Virtual_Standard12();
                case 12: return new EC_Virtual_Standard13();
                case 13: return new EC_Virtual_Standard14();
                case 14: return new EC_Virtual_Standard15();
                case 15: return new EC_Virtual_Standard16();
                case 16: return new EC_Virtual_Standard17();
                default: return new EC_Virtual_Standard18();
            }
        }

        protected override EChunk_Hazard getRandomChunk_Hazard() {
            switch (GetEnvironmentType()) {
                case EndlessEnvironmentType.Tumble: return getHazardChunk_Tumble();
                case EndlessEnvironmentType.Organic: return getHazardChunk_Organic();
                case EndlessEnvironmentType.Lab: return getHazardChunk_Lab();
                case EndlessEnvironmentType.Security: return getHazardChunk_Security();
                case EndlessEnvironmentType.Lava: return getHazardChunk_Lava();
                default: return getHazardChunk_Manor();
            }
        }

        protected EChunk_Hazard getHazardChunk_Manor() {
            // Gets a random Hazard chunk based on rng
            // Hazard chunks are the chunks that feature enemies and signpost where you'll need to go

            switch (MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 8)) {
                case 0: return new EC_Virtual_Hazard_Manor1();
                case 1: return new EC_Virtual_Hazard_Manor2();
                case 2: return new EC_Virtual_Hazard_Manor3();
                case 3: return new EC_Virtual_Hazard_Manor4();
                case 4: return new EC_Virtual_Hazard_Manor5();
                case 5: return new EC_Virtual_Hazard_Manor6();
                case 6: return new EC_Virtual_Hazard_Manor7();
                default: return new EC_Virtual_Hazard_Manor8();
            }
        }

        protected EChunk_Hazard getHazardChunk_Lava() {
            // Gets a random Hazard chunk based on rng
            // Hazard chunks are the chunks that feature enemies and signpost where you'll need to go

            switch (MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 8)) {
                case 0: return new EC_Virtual_Hazard_Lava1();
                case 1: return new EC_Virtual_Hazard_Lava2();
                case 2: return new EC_Virtual_Hazard_Lava3();
                case 3: return new EC_Virtual_Hazard_Lava4();
                case 4: return new EC_Virtual_Hazard_Lava5();
                case 5: return new EC_Virtual_Hazard_Lava6();
                case 6: return new EC_Virtual_Hazard_Lava7();
                default: return new EC_Virtual_Hazard_Lava8();
            }
        }

        protected EChunk_Hazard getHazardChunk_Security() {
            // Gets a random Hazard chunk based on rng
            // Hazard chunks are the chunks that feature enemies and signpost where you'll need to go

            switch (MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 8)) {
                case 0: return new EC_Virtual_Hazard_Security1();
                case 1: return new EC_Virtual_Hazard_Security2();
                case 2: return new EC_Virtual_Hazard_Security3();
                case 3: return new EC_Virtual_Hazard_Security4();
                case 4: return new EC_Virtual_Hazard_Security5();
                case 5: return new EC_Virtual_Hazard_Security6();
                case 6: return new EC_Virtual_Hazard_Security7();
                default: return new EC_Virtual_Hazard_Security8();
            }
        }

        protected EChunk_Hazard getHazardChunk_Lab() {
            // Gets a random Hazard chunk based on rng
            // Hazard chunks are the chunks that feature enemies and signpost where you'll need to go

            switch (MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 8)) {
                case 0: return new EC_Virtual_Hazard_Lab1();
                case 1: return new EC_Virtual_Hazard_Lab2();
                case 2: return new EC_Virtual_Hazard_Lab3();
                case 3: return new EC_Virtual_Hazard_Lab4();
                case 4: return new EC_Virtual_Hazard_Lab5();
                case 5: return new EC_Virtual_Hazard_Lab6();
                case 6: return new EC_Virtual_Hazard_Lab7();
                default: return new EC_Virtual_Hazard_Lab8();
            }
        }

        protected EChunk_Hazard getHazardChunk_Organic() {
            // Gets a random Hazard chunk based on rng
            // Hazard chunks are the chunks that feature enemies and signpost where you'll need to go

            switch (MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 8)) {
                case 0: return new EC_Virtual_Hazard_Organic1();
                case 1: return new EC_Virtual_Hazard_Organic2();
                case 2: return new EC_Virtual_Hazard_Organic3();
                case 3: return new EC_Virtual_Hazard_Organic4();
                case 4: return new EC_Virtual_Hazard_Organic5();
                case 5: return new EC_Virtual_Hazard_Organic6();
                case 6: return new EC_Virtual_Hazard_Organic7();
                default: return new EC_Virtual_Hazard_Organic8();
            }
        }

        protected EChunk_Hazard getHazardChunk_Tumble() {
            // Gets a random Hazard chunk based on rng
            // Hazard chunks are the chunks that feature enemies and signpost where you'll need to go

            switch (MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 8)) {
                case 0: return new EC_Virtual_Hazard_Tumble1();
                case 1: return new EC_Virtual_Hazard_Tumble2();
                case 2: return new EC_Virtual_Hazard_Tumble3();
                case 3: return new EC_Virtual_Hazard_Tumble4();
                case 4: return new EC_Virtual_Hazard_Tumble5();
                case 5: return new EC_Virtual_Hazard_Tumble6();
                case 6: return new EC_Virtual_Hazard_Tumble7();
                default: return new EC_Virtual_Hazard_Tumble8();
            }
        }
        #endregion

        // --- LOOPING AUDIO ---
        #region LOOPING AUDIO
        int audioStaggerHelper;
        MIRIZOAudioEngine.LoopingCue loopingCue_guppyWings;
        MIRIZOAudioEngine.LoopingCue loopingCue_barrelRoll;
        MIRIZOAudioEngine.LoopingCue loopingCue_stealthLaser;
        MIRIZOAudioEngine.LoopingCue loopingCue_labLaserBot;
        MIRIZOAudioEngine.LoopingCue loopingCue_lavaGeysers;
        MIRIZOAudioEngine.LoopingCue loopingCue_burrowBug;
        MIRIZOAudioEngine.LoopingCue loopingCue_regenWall;
        MIRIZOAudioEngine.LoopingCue loopingCue_flyingBug;
        protected override void loopingAudio_Initialize() {
            audioStaggerHelper = 0;

            loopingCue_guppyWings = MIRIZOAudioEngine.CreateLoopingCue("Lil Guppy Wings Flap", 0f, 0f);
            loopingCue_barrelRoll = MIRIZOAudioEngine.CreateLoopingCue("Barrel Roll Loop", 0f, 0f);
            loopingCue_stealthLaser = MIRIZOAudioEngine.CreateLoopingCue("Alarm Lazer Loop", 0f, 0f);
            loopingCue_labLaserBot = MIRIZOAudioEngine.CreateLoopingCue("LaserBot Laser Shoot Loop", 0f, 0f);
            loopingCue_lavaGeysers = MIRIZOAudioEngine.CreateLoopingCue("Geyser Loop when smoke etc comes out", 0f, 0f);
            loopingCue_burrowBug = MIRIZOAudioEngine.CreateLoopingCue("Synth rumble with rock", 0f, 0f);
            loopingCue_regenWall = MIRIZOAudioEngine.CreateLoopingCue("wall regrow loop", 0f, 0f);
            loopingCue_flyingBug = MIRIZOAudioEngine.CreateLoopingCue("Bug fly loop", 0f, 0f);
        }

        float SFX_FALLOFF_BEGINS { get { return Game1.Camera.ViewArea.Width * 0.4f; } }
        float SFX_FALLOFF_ENDS { get { return Game1.Camera.ViewArea.Width * 1.25f; } }
        protected override void loopingAudio_Update(float elapsedTimeMilliseconds) {
            // To save on performance, we'll space out the updates a little. This way each loop is updated every fourth frame
            float modifier = 0f;
            float nearestEntity = 99999f;
            audioStaggerHelper++;
            if (audioStaggerHelper > 3) {
                audioStaggerHelper = 0;
            }

            if (audioStaggerHelper == 0) {
                // Manor
                modifier = 0f;
                nearestEntity = 99999f;
                foreach (E_ManorBarrel barrel in MIRIZOEntityEngine.FindAllActive<E_ManorBarrel>()) {
                    if (barrel.OnGround) {
                        if ((barrel.Center - Game1.Camera.Center).Length() < nearestEntity) {
                            nearestEntity = (barrel.Center - Game1.Camera.Center).Length();
                        }
                    }
                }

                if (nearestEntity < SFX_FALLOFF_ENDS) {
                    if (nearestEntity < SFX_FALLOFF_BEGINS) {
                        modifier = 1f;
                    } else {
                        modifier = 1f - (nearestEntity - SFX_FALLOFF_BEGINS) / (SFX_FALLOFF_ENDS - SFX_FALLOFF_BEGINS);
                    }
                }
                loopingCue_barrelRoll.Volume = MathHelper.Lerp(0f, 1f, modifier);

                // Organic
                modifier = 0f;
                nearestEntity = 99999f;
                foreach (E_LavaFlyer flyer in MIRIZOEntityEngine.FindAllActive<E_LavaFlyer>()) {
                    if ((flyer.Center - Game1.Camera.Center).Length() < nearestEntity) {
                        nearestEntity = (flyer.Center - Game1.Camera.Center).Length();
                    }
                }
                if (nearestEntity < SFX_FALLOFF_ENDS) {
                    if (nearestEntity < SFX_FALLOFF_BEGINS) {
                        modifier = 1f;
                    } else {
                        modifier = 1f - (nearestEntity - SFX_FALLOFF_BEGINS) / (SFX_FALLOFF_ENDS - SFX_FALLOFF_BEGINS);
                    }
                }
                loopingCue_flyingBug.Volume = MathHelper.Lerp(0f, 1f, modifier);
            } else if (audioStaggerHelper == 1) {
                // Lava
                modifier = 0f;
                nearestEntity = 99999f;
                foreach (WE_LavaGeyser geyser in MIRIZOEntityEngine.FindAllActive<WE_LavaGeyser>()) {
                    if (geyser.IsActive) {
                        if ((geyser.Center - Game1.Camera.Center).Length() < nearestEntity) {
                            nearestEntity = (geyser.Center - Game1.Camera.Center).Length();
                        }
                    }
                }

                if (nearestEntity < SFX_FALLOFF_ENDS) {
                    if (nearestEntity < SFX_FALLOFF_BEGINS) {
                        modifier = 1f;
                    } else {
                        modifier = 1f - (nearestEntity - SFX_FALLOFF_BEGINS) / (SFX_FALLOFF_ENDS - SFX_FALLOFF_BEGINS);
                    }
                }
                loopingCue_lavaGeysers.Volume = MathHelper.Lerp(0f, 1.25f, modifier);

                // Organic
                modifier = 0f;
                nearestEntity = 99999f;
                foreach (E_LavaBurrower burrower in MIRIZOEntityEngine.FindAllActive<E_LavaBurrower>()) {
                    if (burrower.InGroundSFX) {
                        if ((burrower.Center - Game1.Camera.Center).Length() < nearestEntity) {
                            nearestEntity = (burrower.Center - Game1.Camera.Center).Length();
                        }
                    }
                }

                if (nearestEntity < SFX_FALLOFF_ENDS) {
                    if (nearestEntity < SFX_FALLOFF_BEGINS) {
                        modifier = 1f;
                    } else {
                        modifier = 1f - (nearestEntity - SFX_FALLOFF_BEGINS) / (SFX_FALLOFF_ENDS - SFX_FALLOFF_BEGINS);
                    }
                }
                loopingCue_burrowBug.Volume = MathHelper.Lerp(0f, 0.7f, modifier);
            } else if (audioStaggerHelper == 2) {
                // Lab
                modifier = 0f;
                nearestEntity = 99999f;
                foreach (E_LabLaserBot_Patrol laserBot in MIRIZOEntityEngine.FindAllActive<E_LabLaserBot_Patrol>()) {
                    if ((laserBot.Center - Game1.Camera.Center).Length() < nearestEntity) {
                        nearestEntity = (laserBot.Center - Game1.Camera.Center).Length();
                    }
                }
                foreach (E_LabLaserBot_Trap laserTurret in MIRIZOEntityEngine.FindAllActive<E_LabLaserBot_Trap>()) {
                    if (laserTurret.IsFiring) {
                        if ((laserTurret.Center - Game1.Camera.Center).Length() < nearestEntity) {
                            nearestEntity = (laserTurret.Center - Game1.Camera.Center).Length();
                        }
                    }
                }

                if (nearestEntity < SFX_FALLOFF_ENDS) {
                    if (nearestEntity < SFX_FALLOFF_BEGINS) {
                        modifier = 1f;
                    } else {
                        modifier = 1f - (nearestEntity - SFX_FALLOFF_BEGINS) / (SFX_FALLOFF_ENDS - SFX_FALLOFF_BEGINS);
                    }
                }
                loopingCue_labLaserBot.Volume = MathHelper.Lerp(0f, 1f, modifier);

                // Organic
                modifier = 0f;
                nearestEntity = 99999f;
                foreach (WE_OrganicRegenBlock regenBlock in MIRIZOEntityEngine.FindAllActive<WE_OrganicRegenBlock>()) {
                    if (regenBlock.IsRespawning) {
                        if ((regenBlock.Center - Game1.Camera.Center).Length() < nearestEntity) {
                            nearestEntity = (regenBlock.Center - Game1.Camera.Center).Length();
                        }
                    }
                }
                if (nearestEntity < SFX_FALLOFF_ENDS) {
                    if (nearestEntity < SFX_FALLOFF_BEGINS) {
                        modifier = 1f;
                    } else {
                        modifier = 1f - (nearestEntity - SFX_FALLOFF_BEGINS) / (SFX_FALLOFF_ENDS - SFX_FALLOFF_BEGINS);
                    }
                }
                loopingCue_regenWall.Volume = MathHelper.Lerp(0f, 1f, modifier);
            } else if (audioStaggerHelper == 3) {
                // Security
                modifier = 0f;
                nearestEntity = 99999f;
                foreach (E_SecurityLaserTrap laserTrap in MIRIZOEntityEngine.FindAllActive<E_SecurityLaserTrap>()) {
                    if ((laserTrap.Center - Game1.Camera.Center).Length() < nearestEntity) {
                        nearestEntity = (laserTrap.Center - Game1.Camera.Center).Length();
                    }
                }
                if (nearestEntity < SFX_FALLOFF_ENDS) {
                    if (nearestEntity < SFX_FALLOFF_BEGINS) {
                        modifier = 1f;
                    } else {
                        modifier = 1f - (nearestEntity - SFX_FALLOFF_BEGINS) / (SFX_FALLOFF_ENDS - SFX_FALLOFF_BEGINS);
                    }
                }
                loopingCue_stealthLaser.Volume = MathHelper.Lerp(0f, 1f, modifier);

                // guppy (lil micro tiny ones!)
                modifier = 0f;
                nearestEntity = 99999f;
                foreach (E_LilGuppySwarm lilGuppySwarmBoy in MIRIZOEntityEngine.FindAllActive<E_LilGuppySwarm>()) {
                    if ((lilGuppySwarmBoy.Center - Game1.Camera.Center).Length() < nearestEntity) {
                        nearestEntity = (lilGuppySwarmBoy.Center - Game1.Camera.Center).Length();
                    }
                }
                foreach (E_ManorLilGuppyChaser chaserBoy in MIRIZOEntityEngine.FindAllActive<E_ManorLilGuppyChaser>()) {
                    if ((chaserBoy.Center - Game1.Camera.Center).Length() < nearestEntity) {
                        nearestEntity = (chaserBoy.Center - Game1.Camera.Center).Length();
                    }
                }

                if (nearestEntity < SFX_FALLOFF_ENDS) {
                    if (nearestEntity < SFX_FALLOFF_BEGINS) {
                        modifier = 1f;
                    } else {
                        modifier = 1f - (nearestEntity - SFX_FALLOFF_BEGINS) / (SFX_FALLOFF_ENDS - SFX_FALLOFF_BEGINS);
                    }
                }
                loopingCue_guppyWings.Volume = MathHelper.Lerp(0f, 1f, modifier);
            }
        }
        #endregion

        // --- INITIALIZE / RESET ---
        #region INITIALIZE/RESET
        float lava_geyserTimer;
        float security_alarmTimer;
        float security_droneSpawnTimer;
        float security_alarmSfxTimer;
        int security_alarmSfxCounter;
        float lab_ghostSpawnTimer;
        float organic_sporeSpawnTimer;
        float tumble_cameraTargetRotationRad;
        float tumble_cameraRotationTimer;
        float tumble_cameraRotationSpeed;

        public override void Initialize() {
            // Security Elements Initialization
            lava_geyserTimer = 0;
            security_alarmTimer = -1 * SECURITY_ALARM_CAMERA_EXTRA_ZOOM_OUT_TIME;
            security_alarmSfxTimer = 0;
            security_alarmSfxCounter = 0;
            security_droneSpawnTimer = 0;
            lab_ghostSpawnTimer = 0;
            organic_sporeSpawnTimer = 0;
            tumble_cameraRotationSpeed = 0;
            tumble_cameraTargetRotationRad = 0;
            tumble_cameraRotationTimer = TUMBLE_ROTATION_HOLD_TIME_MIN;

            TileSet_Phase = MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 3);
            TileSet_Lerp = MIRIZOEndlessModeEngine.EndlessRNG.NextFloat();

            base.Initialize();
        }

        protected override void STEP_1_createChunks(int numberOfChunks, bool beginsRightToLeft) {
            // At the start of each map, we'll build a randomised sequence of chunks

            chunkList.Clear();
            chunkID = 0;

            // Choose a random entrance cap for the start of the map
            EnvChunk entranceCap = GetRandomChunk(EndlessEnvironment.ChunkType.Cap);
            if (beginsRightToLeft) {
                entranceCap.IsRightToLeft = true;
            }
            insertChunk(entranceCap, chunkList, 0);

            // Insert some initial hazards
            int halfChunks = (numberOfChunks - 1) / 2;
            int count = 0;
            while (count < halfChunks) {
                insertChunk(GetRandomChunk(ChunkType.Hazard), chunkList, chunkList.Count);
                count++;
            }

            List<ChunkType> typeList = new List<ChunkType>();

            for (int j = 0; j < halfChunks + 1; j++) {
                ChunkType type = ChunkType.Standard;
                int rng = MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 10);
                switch (rng) {
                    case 0: type = ChunkType.Standard; break;
                    case 1: type = ChunkType.Standard; break;
                    case 2: type = ChunkType.Standard; break;
                    case 3: type = ChunkType.Standard; break;
                    case 4: type = ChunkType.Standard; break;
                    case 5: type = ChunkType.Standard; break;
                    case 6: type = ChunkType.Standard; break;
                    case 7: type = ChunkType.Vertical; break;
                    case 8: type = ChunkType.Vertical; break;
                    case 9: type = ChunkType.UTurn; break;
                }
                typeList.Add(type);
            }

            // Now we'll insert the chunks randomly
            for (int i = chunkList.Count; i > 0; i--) {
                if (typeList.Count <= 0) {
                    break;
                }
                int newChunkRngThing = MIRIZOEndlessModeEngine.EndlessRNG.Next(0, typeList.Count);
                insertChunk(GetRandomChunk(typeList[newChunkRngThing]), chunkList, i);
                typeList.RemoveAt(newChunkRngThing);
            }

            // Insert the exit
            ChunkType randomChunk = ChunkType.Standard;
            int rng2 = MIRIZOEndlessModeEngine.EndlessRNG.Next(0, 4);
            switch (rng2) {
                case 0: randomChunk = ChunkType.Standard; break;
                case 1: randomChunk = ChunkType.Hazard; break;
                case 2: randomChunk = ChunkType.UTurn; break;
                case 3: randomChunk = ChunkType.Vertical; break;
            }
            insertChunk(GetRandomChunk(randomChunk), chunkList, MIRIZOEndlessModeEngine.EndlessRNG.Next(1, chunkList.Count + 1));

            // Remove a non-hazard chunk, then potentially insert a "Safe" chunk, if numberOfChunks is large enough
            int safeRemoveId = MIRIZOEndlessModeEngine.EndlessRNG.Next(1, chunkList.Count);
            while (chunkList[safeRemoveId] is EChunk_Hazard) {
                safeRemoveId = MIRIZOEndlessModeEngine.EndlessRNG.Next(1, chunkList.Count);
            }
            removeChunk(chunkList, safeRemoveId);
            if (numberOfChunks >= 10) {
                insertChunk(GetRandomChunk(EndlessEnvironment.ChunkType.Safe), chunkList, MIRIZOEndlessModeEngine.EndlessRNG.Next((numberOfChunks / 2) - 2, (numberOfChunks / 2) + 3));
            }

            // Potentially mirror
            for (int i = 0; i < chunkList.Count; i++) {
                chunkList[i].IsLayoutMirrored = MIRIZOEndlessModeEngine.GetRandomBool();
            }

            realignAllChunks(chunkList, 0);

            // Insert an exit
            EChunk_Safe exitChunk = (EChunk_Safe)GetRandomChunk(EndlessEnvironment.ChunkType.Safe);
            exitChunk.MarkAs_ChunkBeforeBoss();
            insertChunk(exitChunk, chunkList, chunkList.Count);

            // Insert a boss
            // We'll also handle whether the difficult Boss Rush mode is in effect...
            int bossCount = MIRIZOEndlessModeEngine.GetMakeExtraBosses();
            for (int i = 0; i < bossCount; i++) {
                EChunk_Boss bossChunk = (EChunk_Boss)GetRandomChunk(ChunkType.Boss);
                EndlessBossType bossType = MIRIZOEndlessModeEngine.GetRandomBossType();
                EndlessBossType bossType2 = EndlessBossType.None;
                if (MIRIZOEndlessModeEngine.DailyMutator_MultiBoss) {
                    bossType2 = MIRIZOEndlessModeEngine.GetRandomBossType();
                }
                EndlessBossType bossType3 = EndlessBossType.None;
                bossChunk.SetBosses(bossType, bossType2, bossType3);
                bossChunk.SetMusicTrack(i);
                bossChunk.MarkAs_BossRushChunk();
                insertChunk(bossChunk, chunkList, chunkList.Count);
            }

            // Now insert the final Boss
            EChunk_Boss bossChunk2 = (EChunk_Boss)GetRandomChunk(ChunkType.Boss);
            EndlessBossType bossType4 = MIRIZOEndlessModeEngine.GetRandomBossType();
            EndlessBossType bossType5 = EndlessBossType.None;
            if (MIRIZOEndlessModeEngine.DailyMutator_MultiBoss) {
                bossType5 = MIRIZOEndlessModeEngine.GetRandomBossType();
            }
            EndlessBossType bossType6 = EndlessBossType.None;
            bossChunk2.SetBosses(bossType4, bossType5, bossType6);
            bossChunk2.SetMusicTrack(bossCount);
            insertChunk(bossChunk2, chunkList, chunkList.Count);

            // Boss is the final chunk the player sees, so it needs this
            insertChunk(GetRandomChunk(EndlessEnvironment.ChunkType.Cap), chunkList, chunkList.Count);

            chunkList = testAndResolve(chunkList);
        }

        private int SECURITY_ALARM_CAMERA_EXTRA_ZOOM_OUT_TIME { get { return 1250; } }
        public void Alert_SecurityAlarmTriggered() {
            if (envTypeA != EndlessEnvironmentType.Security && envTypeB != EndlessEnvironmentType.Security) {
                return;
            }

            if (security_alarmTimer > 0) {
                return; // Already sounding the alarms! Don't trigger multiple times
            }

            Game1.Camera.Shake(32, 0.925f);
            security_alarmTimer = MIRIZODifficultyEngine.GetValue(E_SecurityLaserTrap._alarmDuration);
            security_droneSpawnTimer = 9999;
            security_alarmSfxTimer = 9999;
            security_alarmSfxCounter = 4;
        }

        private int TUMBLE_MAX_ROTATION_DEG { get { return 11; } }
        private int TUMBLE_MIN_ROTATION_DEG { get { return 6; } }
        private int TUMBLE_ROTATION_HOLD_TIME_MIN { get { return 1500; } }
        private int TUMBLE_ROTATION_HOLD_TIME_MAX { get { return 4000; } }
        private int TUMBLE_MIN_ROTATION_SPEED_DEG {
            get {
                int i = 5;
                if (MIRIZODifficultyEngine.CurrentDifficulty >= DifficultyLevel.Medium_2) {
                    i = 7;
                } else if (MIRIZODifficultyEngine.CurrentDifficulty >= DifficultyLevel.Medium_1) {
                    i = 6;
                }
                return i; // 0.05
            }
        }
        private int TUMBLE_MAX_ROTATION_SPEED_DEG {
            get {
                int i = 14;
                if (MIRIZODifficultyEngine.CurrentDifficulty >= DifficultyLevel.Medium_2) {
                    i = 16;
                } else if (MIRIZODifficultyEngine.CurrentDifficulty >= DifficultyLevel.Medium_1) {
                    i = 15;
                }
                return i; // 0.14
            }
        }

        public override void Update(float elapsedTimeMilliseconds) {
            float timerModifier = 1f;
            if (envTypeA != EndlessEnvironmentType.SizeOf && envTypeB != EndlessEnvironmentType.SizeOf) {
                timerModifier = MIRIZODifficultyEngine.GetValue(_hybridTimerModifier);
            }

            // Geysers
            if (envTypeA == EndlessEnvironmentType.Lava || envTypeB == EndlessEnvironmentType.Lava) {
                lava_geyserTimer += elapsedTimeMilliseconds;
                if (lava_geyserTimer > MIRIZODifficultyEngine.GetValue(WE_LavaGeyser._idleTime) * timerModifier) {
                    // Activate all geysers!
                    List<WE_LavaGeyser> geyserList = MIRIZOEntityEngine.FindAllActive<WE_LavaGeyser>();
                    for (int i = 0; i < geyserList.Count; i++) {
                        geyserList[i].Alert_Activate();
                    }

                    if (lava_geyserTimer > MIRIZODifficultyEngine.GetValue(WE_LavaGeyser._idleTime) * timerModifier
                    + MIRIZODifficultyEngine.GetValue(WE_LavaGeyser._warningTime) + MIRIZODifficultyEngine.GetValue(WE_LavaGeyser._activeTime)) {
                        lava_geyserTimer = 0 - Game1.RandomNumber.Next(0, 4000);
                    }
                }
            }

            // Security
            if (envTypeA == EndlessEnvironmentType.Security || envTypeB == EndlessEnvironmentType.Security) {
                // Camera zoom out
                if (security_alarmTimer > -SECURITY_ALARM_CAMERA_EXTRA_ZOOM_OUT_TIME) {
                    Game1.Camera.OverrideZoom(0.46f);

                    if (cameraOffset.X > 3 * Game1.TileSize) {
                        cameraOffset.X -= 4;
                        if (cameraOffset.X <= 3 * Game1.TileSize) {
                            cameraOffset.X = 3 * Game1.TileSize;
                        }
                    }

                    security_alarmTimer -= elapsedTimeMilliseconds;
                    if (security_alarmTimer <= -SECURITY_ALARM_CAMERA_EXTRA_ZOOM_OUT_TIME) {
                        security_alarmTimer = -SECURITY_ALARM_CAMERA_EXTRA_ZOOM_OUT_TIME;
                    }
                } else if (cameraOffset.X < 7 * Game1.TileSize) {
                    cameraOffset.X += 4;
                    if (cameraOffset.X >= 7 * Game1.TileSize) {
                        cameraOffset.X = 7 * Game1.TileSize;
                    }
                }

                // Thrown Drones
                if (security_alarmTimer > 0) {
                    // Timer decrement
                    security_droneSpawnTimer += elapsedTimeMilliseconds;
                    if (security_droneSpawnTimer >= MIRIZODifficultyEngine.GetValue(E_SecurityLaserTrap._droneSpawnCooldown) * timerModifier) {
                        // Drone Spawn
                        if (MIRIZOEntityEngine.FindAllActive<E_SecurityDrone>().Count < MIRIZODifficultyEngine.GetValue(E_SecurityLaserTrap._maxDrones)) {
                            Vector2 spawnLocation = Vector2.Zero;
                            int randomSide = Game1.RandomNumber.Next(0, 3);
                            switch (randomSide) {
                                case 0: // Spawn left
                                    spawnLocation = new Vector2(Game1.Camera.ViewArea.Left - 16
                                    , Game1.RandomNumber.Next(Game1.Camera.ViewArea.Top, Game1.Camera.ViewArea.Center.Y + 320));
                                    break;
                                case 1: // Spawn right
                                    spawnLocation = new Vector2(Game1.Camera.ViewArea.Right + 16
                                    , Game1.RandomNumber.Next(Game1.Camera.ViewArea.Top, Game1.Camera.ViewArea.Center.Y + 320));
                                    break;
                                case 2: // Spawn top
                                    spawnLocation = new Vector2(Game1.RandomNumber.Next(Game1.Camera.ViewArea.Left, Game1.Camera.ViewArea.Right)
                                    , Game1.Camera.ViewArea.Top - 64);
                                    break;
                            }

                            ReflectType reflectType = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                            if (MIRIZOUtility.GetRandomBool()) {
                                reflectType = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                            }
                            MIRIZOEntityEngine.MakeGenericEntity<E_SecurityDrone>(spawnLocation, Vector2.Zero).SetParameters(reflectType, false, true);
                        }
                        security_droneSpawnTimer = -Game1.RandomNumber.Next(0, 125);
                    }

                    // Alarm SFX
                    if (security_alarmSfxCounter > 0) {
                        security_alarmSfxTimer += elapsedTimeMilliseconds;
                        if (security_alarmSfxTimer >= 1250) {
                            security_alarmSfxCounter--;
                            security_alarmSfxTimer = 0;
                            float volMod = 1f;
                            if (security_alarmSfxCounter <= 0) {
                                volMod = 0.65f;
                            } else if (security_alarmSfxCounter <= 1) {
                                volMod = 0.75f;
                            } else if (security_alarmSfxCounter <= 2) {
                                volMod = 0.85f;
                            }
                            MIRIZOAudioEngine.PlaySound("Security Environment Alarm",
                                volumeModifier: volMod
                            );
                        }
                    }
                }
            }

            // Lab
            if (envTypeA == EndlessEnvironmentType.Lab || envTypeB == EndlessEnvironmentType.Lab) {
                if (!IsBossFightBegun) {
                    lab_ghostSpawnTimer += elapsedTimeMilliseconds;
                    if (lab_ghostSpawnTimer > MIRIZODifficultyEngine.GetValue(E_LabGhost._ghostSpawnTime) * timerModifier) {
                        // ghostBoys
                        int minDistToPlayer = 576;
                        Vector2 playerPos = Game1.Player.Center + MIRIZOUtility.SafeNormalize(Game1.Player.Velocity) * (minDistToPlayer * 0.5f);
                        Vector2 playerTwoPos = playerPos;
                        if (Game1.IsCoop) {
                            playerTwoPos = Game1.PlayerTwo.Center + MIRIZOUtility.SafeNormalize(Game1.PlayerTwo.Velocity) * 384f;
                        }

                        List<E_LabGhost> ghosts = MIRIZOEntityEngine.FindAllActive<E_LabGhost>();
                        if (ghosts.Count < MIRIZODifficultyEngine.GetValue(E_LabGhost._maxGhosts)) {
                            // Spawn somewhere within camera parameters. Try to ensure it isn't too close to the player or another player
                            Vector2 spawnLocation = playerPos;
                            int maxAttempts = 48;
                            while ((spawnLocation - playerPos).Length() < minDistToPlayer && maxAttempts > 0) {
                                spawnLocation = new Vector2(
                                    Game1.RandomNumber.Next((int)MathHelper.Lerp(Game1.Camera.ViewArea.Left, Game1.Camera.ViewArea.Right, 0.15f), (int)MathHelper.Lerp(Game1.Camera.ViewArea.Left, Game1.Camera.ViewArea.Right, 0.85f))
                                  , Game1.RandomNumber.Next((int)MathHelper.Lerp(Game1.Camera.ViewArea.Top, Game1.Camera.ViewArea.Bottom, 0.25f), (int)MathHelper.Lerp(Game1.Camera.ViewArea.Top, Game1.Camera.ViewArea.Bottom, 0.8f))
                                );
                                if (Game1.IsCoop) {
                                    // If this new spawnLocation is too close to the second player, reassign it back to the first player's position
                                    if ((spawnLocation - playerTwoPos).Length() < minDistToPlayer) {
                                        spawnLocation = playerPos; // Sorry player 1. You will meet the fate of spawning in the middle of another player and risk instant death.
                                    }
                                }
                                maxAttempts--;
                            }

                            if (maxAttempts > 0) {
                                E_LabGhost ghost = MIRIZOEntityEngine.MakeGenericEntity<E_LabGhost>(spawnLocation, Vector2.Zero);
                                ghost.SetParameters(MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetValue(E_LabGhost._chanceOfFast)), true);
                            }
                        }
                        lab_ghostSpawnTimer = -1 * Game1.RandomNumber.Next(0, 250);
                    }
                }
            }

            // Organic
            if (envTypeA == EndlessEnvironmentType.Organic || envTypeB == EndlessEnvironmentType.Organic) {
                if (!IsBossFightBegun) {
                    organic_sporeSpawnTimer += elapsedTimeMilliseconds;
                    if (organic_sporeSpawnTimer > MIRIZODifficultyEngine.GetValue(E_OrganicSpore_Chaser._sporeSpawnCooldown) * timerModifier) {
                        List<E_OrganicSpore_Chaser> chaserSpores = MIRIZOEntityEngine.FindAllActive<E_OrganicSpore_Chaser>();
                        if (chaserSpores.Count < MIRIZODifficultyEngine.GetValue(E_OrganicSpore_Chaser._maxSpores)) {
                            // Choose random location to spawn a chasing spore
                            int playerMinDistance = 800;
                            Vector2 spawnLoc = Game1.Player.Center;
                            int maxAttempts = 32;
                            while ((spawnLoc - Game1.Player.Center).Length() < playerMinDistance && maxAttempts > 0) {
                                int randomChoice = Game1.RandomNumber.Next(0, 2);
                                switch (randomChoice) {
                                    case 0: // Spawn from left
                                        spawnLoc = new Vector2(
                                            Game1.Camera.ViewArea.Left - 128
                                          , Game1.RandomNumber.Next(Game1.Camera.ViewArea.Top, Game1.Camera.ViewArea.Center.Y + 320)
                                        );
                                        break;
                                    case 1: // Spawn from right
                                        spawnLoc = new Vector2(
                                            Game1.Camera.ViewArea.Right + 128
                                          , Game1.RandomNumber.Next(Game1.Camera.ViewArea.Top, Game1.Camera.ViewArea.Center.Y + 320)
                                        );
                                        break;
                                }
                                if (Game1.IsCoop) {
                                    // Try to ensure it isn't too close to the beloved player 2
                                    if ((spawnLoc - Game1.PlayerTwo.Center).Length() < playerMinDistance) {
                                        spawnLoc = Game1.Player.Center; // I'm sorry, player 1. Your head is going to explode for spawning amusingly close to player 2
                                    }
                                }
                                maxAttempts--;
                            }

                            if (maxAttempts > 0) {
                                ReflectType type = Enemy.DetermineReflectType(BulletReflectProperties.MatchingPlayer);
                                if (MIRIZOUtility.GetRandomBool(MIRIZODifficultyEngine.GetUnreflectableChance())) {
                                    type = Enemy.DetermineReflectType(BulletReflectProperties.OppositePlayer);
                                }
                                E_OrganicSpore_Chaser spore = MIRIZOEntityEngine.MakeGenericEntity<E_OrganicSpore_Chaser>(spawnLoc, Vector2.Zero);
                                spore.SetParameters(type, true);
                            }
                        }
                        organic_sporeSpawnTimer = -1 * Game1.RandomNumber.Next(0, 250);
                    }
                }
            }

            // Tumble
            if (envTypeA == EndlessEnvironmentType.Tumble || envTypeB == EndlessEnvironmentType.Tumble) {
                if (!IsBossFightBegun) {
                    if (Math.Abs(Game1.Camera.Rotation - tumble_cameraTargetRotationRad) <= MathHelper.ToRadians(0.2f)) {
                        Game1.Camera.Rotation = tumble_cameraTargetRotationRad;

                        tumble_cameraRotationTimer -= elapsedTimeMilliseconds;
                        if (tumble_cameraRotationTimer <= 0) {
                            // New target rotation!
                            tumble_cameraTargetRotationRad = -MathHelper.ToRadians((float)Game1.RandomNumber.Next(TUMBLE_MIN_ROTATION_DEG, TUMBLE_MAX_ROTATION_DEG + 1));
                            if (Game1.Camera.Rotation < 0) {
                                tumble_cameraTargetRotationRad *= -1;
                            }
                            tumble_cameraRotationSpeed = MathHelper.ToRadians(Game1.RandomNumber.Next(TUMBLE_MIN_ROTATION_SPEED_DEG, TUMBLE_MAX_ROTATION_SPEED_DEG) * 0.01f);
                        }
                    } else {
                        float amount = MathHelper.Lerp(Game1.Camera.Rotation, tumble_cameraTargetRotationRad, 0.05f) - Game1.Camera.Rotation;
                        amount = MathHelper.Clamp(amount, -tumble_cameraRotationSpeed, tumble_cameraRotationSpeed);

                        Game1.Camera.Rotation += (amount * MIRIZOTimeEngine.TimeSpeed);

                        if (Math.Abs(Game1.Camera.Rotation - tumble_cameraTargetRotationRad) <= MathHelper.ToRadians(0.5f)) {
                            Game1.Camera.Rotation = tumble_cameraTargetRotationRad;

                            // New camera rotation timer
                            tumble_cameraRotationTimer = (Game1.RandomNumber.Next(TUMBLE_ROTATION_HOLD_TIME_MIN, TUMBLE_ROTATION_HOLD_TIME_MAX) * timerModifier);
                        }
                    }
                } else {
                    // Boss begun. Remove any rotation
                    if (Math.Abs(Game1.Camera.Rotation) <= 0.01f) {
                        Game1.Camera.Rotation = 0f;
                    } else {
                        // Lerp rotation to 0
                        float amount = MathHelper.Lerp(Game1.Camera.Rotation, 0f, 0.02f) - Game1.Camera.Rotation;
                        amount = MathHelper.Clamp(amount, -MathHelper.ToRadians(0.1f), MathHelper.ToRadians(0.1f));

                        Game1.Camera.Rotation += amount * MIRIZOTimeEngine.TimeSpeed;
                    }
                }

                // Shouldn't be needed, but protection just in case
                Game1.Camera.Rotation = MathHelper.Clamp(Game1.Camera.Rotation, -MathHelper.ToRadians(TUMBLE_MAX_ROTATION_DEG), MathHelper.ToRadians(TUMBLE_MAX_ROTATION_DEG));

                // Update gravity vector
                overrideGravity = Vector2.Transform(GameState_Playing.Gravity, Matrix.CreateRotationZ(GameState_Playing.Camera.Rotation)) * new Vector2(-1f, 1f);
            }

            base.Update(elapsedTimeMilliseconds);

            updateVisualElements(elapsedTimeMilliseconds);
        }

        #endregion

        // --- Visual Elements ---
        #region VISUAL ELEMENTS
        Texture2D tileset_red;
        Texture2D tileset_blue;
        Texture2D tileset_green;
        float tileSet_lerp;
        int tileSet_phase;
        float brightSquareTimerFG1;
        float brightSquareTimerFG2;
        float brightSquareTimerBG1;
        float brightSquareTimerBG2;
        float gridLinesFG_OffsetX;
        float gridLinesFG_OffsetY;
        float gridLinesFG_Alpha;
        float gridLinesFG_Timer;
        float gridLinesBG_Alpha;
        float gridLinesBG_Timer;
        float lightningAlpha;
        float lightningTimer;
        BackgroundEntity be_gradientBG;
        BackgroundEntity be_lightning;
        BackgroundEntity be_codeBlocksMG;
        BackgroundEntity be_codeBlocksBG;
        RenderTarget2D renderTarget_combined;
        RenderTarget2D renderTarget_final;

        void initializeVisualElements() {
            tileset_red = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/0_tutorial_red");
            tileset_blue = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/0_tutorial");
            tileset_green = Game1.Instance.Content.Load<Texture2D>("Sprites/Tilesets/0_tutorial_green");

            renderTarget_combined = new RenderTarget2D(Game1.Instance.GraphicsDevice, TILESET_WIDTH, TILESET_HEIGHT); // color, depth, stencil
            renderTarget_final = new RenderTarget2D(Game1.Instance.GraphicsDevice, TILESET_WIDTH, TILESET_HEIGHT);    // color, depth, stencil

            be_gradientBG = new BackgroundEntity("Sprites/Backgrounds/0_tutorial/0_tutorial_gradient", Vector2.Zero, 1f, 5f, BGTileSettings.None, Vector2.Zero);
            Backgrounds.Add(be_gradientBG);

            be_lightning = new BackgroundEntity("Sprites/Backgrounds/0_tutorial/0_tutorial_allWhite", Vector2.Zero, 1f, 5f, BGTileSettings.None, Vector2.Zero);
            Backgrounds.Add(be_lightning);

            be_codeBlocksBG = new BackgroundEntity("Sprites/Backgrounds/0_tutorial/0_tutorial_codeBlocksBG", Vector2.Zero, 0.75f, 4f, BGTileSettings.Both, new Vector2(0, -0.75f));
            Backgrounds.Add(be_codeBlocksBG);

            be_codeBlocksMG = new BackgroundEntity("Sprites/Backgrounds/0_tutorial/0_tutorial_codeBlocksMG", Vector2.Zero, 0.4f, 4f, BGTileSettings.Both, new Vector2(0, -1.5f));
            Backgrounds.Add(be_codeBlocksMG);

            gridLinesFG_Timer = 6000;
            gridLinesBG_Timer = 8000;
        }

        private int TILESET_WIDTH { get { return 290; } }
        private int TILESET_HEIGHT { get { return 362; } }

        public float TileSet_Lerp {
            get { return tileSet_lerp; }
            set { tileSet_lerp = MathHelper.Clamp(value, 0f, 1f); }
        }
        public int TileSet_Phase {
            get { return tileSet_phase; }
            set {
                tileSet_phase = value;
                if (tileSet_phase < 0 || tileSet_phase > 2) {
                    tileSet_phase = 0;
                }
            }
        }
        Texture2D GetTileSetA() {
            if (TileSet_Phase == 0) { return tileset_blue; }
            if (TileSet_Phase == 1) { return tileset_red; }
            return tileset_green;
        }
        Texture2D GetTileSetB() {
            if (TileSet_Phase == 0) { return tileset_red; }
            if (TileSet_Phase == 1) { return tileset_green; }
            return tileset_blue;
        }

        float brightSquaresFG_alpha = 0.5f; public float BrightSquaresFG1_Alpha { get { return brightSquaresFG_alpha; } set { brightSquaresFG_alpha = MathHelper.Clamp(value, 0, 1f); } }
        float brightSquaresFG2_alpha = 0.5f; public float BrightSquaresFG2_Alpha { get { return brightSquaresFG2_alpha; } set { brightSquaresFG2_alpha = MathHelper.Clamp(value, 0, 1f); } }
        float brightSquaresBG1_alpha = 0.5f; public float BrightSquaresBG1_Alpha { get { return brightSquaresBG1_alpha; } set { brightSquaresBG1_alpha = MathHelper.Clamp(value, 0, 1f); } }
        float brightSquaresBG2_alpha = 0.5f; public float BrightSquaresBG2_Alpha { get { return brightSquaresBG2_alpha; } set { brightSquaresBG2_alpha = MathHelper.Clamp(value, 0, 1f); } }

        private Color levelColour_red { get { return new Color(127, 29, 40); } }
        private Color levelColour_green { get { return new Color(122, 127, 29); } }
        private Color levelColour_blue { get { return new Color(33, 89, 124); } }

        Color GetLevelColourA() {
            if (TileSet_Phase == 0) { return levelColour_blue; }
            if (TileSet_Phase == 1) { return levelColour_red; }
            return levelColour_green;
        }
        Color GetLevelColourB() {
            if (TileSet_Phase == 0) { return levelColour_red; }
            if (TileSet_Phase == 1) { return levelColour_green; }
            return levelColour_blue;
        }

        void updateVisualElements(float elapsedTimeMilliseconds) {
            // Phase
            TileSet_Lerp += 0.00015f * MIRIZOTimeEngine.TimeSpeed;
            if (TileSet_Lerp >= 1f) {
                TileSet_Phase++;
                TileSet_Lerp = 0f;
            }

            if (!MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled) {
                TileSet_Lerp = 0f;
                TileSet_Phase = 0;
            }

            //// Bright Squares
            // Foreground Squares
            // --- Hardcode the alpha of renderTarget_combined when drawing squares which don't flash! The RenderTarget2D is alpha'd at all points ;-; ---
            //Quad 1 [x2-x18, y20-y36]
            brightSquareTimerFG1 -= elapsedTimeMilliseconds;
            if (brightSquareTimerFG1 <= 0) {
                BrightSquaresFG1_Alpha = MathHelper.Lerp(BrightSquaresFG1_Alpha, 1f / 4f, 0.08f * MIRIZOTimeEngine.TimeSpeed);
                if (BrightSquaresFG1_Alpha >= 0.2f) {
                    BrightSquaresFG1_Alpha = 0.2f;
                    brightSquareTimerFG1 = Game1.RandomNumber.Next(2500, 5000);
                }
            } else {
                BrightSquaresFG1_Alpha = MathHelper.Lerp(BrightSquaresFG1_Alpha, 0, 0.02f * MIRIZOTimeEngine.TimeSpeed);
            }

            // Quad 2 [x38-x54, y182-x214]
            brightSquareTimerFG2 -= elapsedTimeMilliseconds;
            if (brightSquareTimerFG2 <= 0) {
                BrightSquaresFG2_Alpha = MathHelper.Lerp(BrightSquaresFG2_Alpha, 1f / 4f, 0.08f * MIRIZOTimeEngine.TimeSpeed);
                if (BrightSquaresFG2_Alpha >= 0.2f) {
                    BrightSquaresFG2_Alpha = 0.2f;
                    brightSquareTimerFG2 = Game1.RandomNumber.Next(2500, 5000);
                }
            } else {
                BrightSquaresFG2_Alpha = MathHelper.Lerp(BrightSquaresFG2_Alpha, 0, 0.02f * MIRIZOTimeEngine.TimeSpeed);
            }

            // Background Squares
            // --- Hardcode the alpha of renderTarget_combined when drawing squares which don't flash! The RenderTarget2D is alpha'd at all points ;-; ---
            // Quad 1 [x56-x72, y182-x214]
            brightSquareTimerBG1 -= elapsedTimeMilliseconds;
            if (brightSquareTimerBG1 <= 0) {
                BrightSquaresBG1_Alpha = MathHelper.Lerp(BrightSquaresBG1_Alpha, 0.35f, 0.08f * MIRIZOTimeEngine.TimeSpeed);
                if (BrightSquaresBG1_Alpha >= 0.3f) {
                    BrightSquaresBG1_Alpha = 0.3f;
                    brightSquareTimerBG1 = Game1.RandomNumber.Next(2500, 5000);
                }
            } else {
                BrightSquaresBG1_Alpha = MathHelper.Lerp(BrightSquaresBG1_Alpha, 0, 0.02f * MIRIZOTimeEngine.TimeSpeed);
            }

            // Quad 2 [x74-x90, y182-x214]
            brightSquareTimerBG2 -= elapsedTimeMilliseconds;
            if (brightSquareTimerBG2 <= 0) {
                BrightSquaresBG2_Alpha = MathHelper.Lerp(BrightSquaresBG2_Alpha, 0.35f, 0.08f * MIRIZOTimeEngine.TimeSpeed);
                if (BrightSquaresBG2_Alpha >= 0.3f) {
                    BrightSquaresBG2_Alpha = 0.3f;
                    brightSquareTimerBG2 = Game1.RandomNumber.Next(2500, 5000);
                }
            } else {
                BrightSquaresBG2_Alpha = MathHelper.Lerp(BrightSquaresBG2_Alpha, 0, 0.02f * MIRIZOTimeEngine.TimeSpeed);
            }

            //// Grid Lines
            // Foreground
            gridLinesFG_OffsetX += 0.03f * MIRIZOTimeEngine.TimeSpeed;
            if (gridLinesFG_OffsetX > 16) {
                gridLinesFG_OffsetX -= 16;
            }

            gridLinesFG_OffsetY += 0.01f * MIRIZOTimeEngine.TimeSpeed;
            if (gridLinesFG_OffsetY > 16) {
                gridLinesFG_OffsetY -= 16;
            }

            gridLinesFG_Timer -= elapsedTimeMilliseconds;
            if (gridLinesFG_Timer <= 0) {
                gridLinesFG_Alpha = MathHelper.Lerp(gridLinesFG_Alpha, 24, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                if (gridLinesFG_Alpha >= 20) {
                    gridLinesFG_Alpha = 20;
                    gridLinesFG_Timer = Game1.RandomNumber.Next(3000, 8000);
                }
            } else {
                gridLinesFG_Alpha = MathHelper.Lerp(gridLinesFG_Alpha, 0, 0.025f * MIRIZOTimeEngine.TimeSpeed);
            }

            gridLinesBG_Timer -= elapsedTimeMilliseconds;
            if (gridLinesBG_Timer <= 0) {
                gridLinesBG_Alpha = MathHelper.Lerp(gridLinesBG_Alpha, 24, 0.05f * MIRIZOTimeEngine.TimeSpeed);
                if (gridLinesBG_Alpha >= 20) {
                    gridLinesBG_Alpha = 20;
                    gridLinesBG_Timer = Game1.RandomNumber.Next(3000, 8000);
                }
            } else {
                gridLinesBG_Alpha = MathHelper.Lerp(gridLinesBG_Alpha, 0, 0.04f * MIRIZOTimeEngine.TimeSpeed);
            }

            be_gradientBG.Colour = new Color((byte)MathHelper.Lerp(GetLevelColourA().R, GetLevelColourB().R, TileSet_Lerp)
                , (byte)MathHelper.Lerp(GetLevelColourA().G, GetLevelColourB().G, TileSet_Lerp)
                , (byte)MathHelper.Lerp(GetLevelColourA().B, GetLevelColourB().B, TileSet_Lerp));

            // Lightning
            lightningTimer -= elapsedTimeMilliseconds;
            if (lightningTimer <= 0) {
                lightningAlpha = MathHelper.Lerp(lightningAlpha, 16, 0.08f * MIRIZOTimeEngine.TimeSpeed);
                if (lightningAlpha >= 12) {
                    lightningAlpha = 12;
                    lightningTimer = Game1.RandomNumber.Next(2500, 5000);
                }
            } else {
                lightningAlpha = MathHelper.Lerp(lightningAlpha, 0, 0.02f * MIRIZOTimeEngine.TimeSpeed);
            }
            be_lightning.Colour = be_gradientBG.Colour;
            be_lightning.Alpha = (byte)lightningAlpha;

            if (!MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled) {
                be_lightning.Alpha = 0;
            }

            be_codeBlocksBG.Colour = be_gradientBG.Colour;
            be_codeBlocksBG.Alpha = 24;
            be_codeBlocksMG.Colour = be_gradientBG.Colour;
            be_codeBlocksMG.Alpha = 48;
        }

        public override void PreDraw(SpriteBatch spriteBatch) {
            // Tileset Lerp
            Game1.Instance.GraphicsDevice.SetRenderTarget(renderTarget_combined);   // set the backbuffer as the render target
            Game1.Instance.GraphicsDevice.Clear(Color.Transparent);                 // clear the backbuffer

            // Begin drawing sprites
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
            spriteBatch.Draw(tileset_blue, new Rectangle(0, 0, TILESET_WIDTH, TILESET_HEIGHT), new Color(0, 0, 0, 255));
            spriteBatch.Draw(GetTileSetA(), new Rectangle(0, 0, TILESET_WIDTH, TILESET_HEIGHT)
                , new Color(255, 255, 255, (int)MathHelper.Lerp(0, 255, 1f - TileSet_Lerp)));
            spriteBatch.Draw(GetTileSetB(), new Rectangle(0, 0, TILESET_WIDTH, TILESET_HEIGHT)
                , new Color(255, 255, 255, (int)MathHelper.Lerp(0, 255, TileSet_Lerp)));
            // Stop drawing

            spriteBatch.End();

            // Grid Lines, Bright Squares
            Game1.Instance.GraphicsDevice.SetRenderTarget(renderTarget_final);      // set the backbuffer as the render target
            Game1.Instance.GraphicsDevice.Clear(Color.Transparent);                 // clear the backbuffer

            // Begin drawing sprites
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Additive);

            spriteBatch.Draw(renderTarget_combined, new Rectangle(0, 0, TILESET_WIDTH, TILESET_HEIGHT), new Color(0, 0, 0, 255));

            if (!MIRIZOSaveGameEngine.CurrentData.ScreenFlashingEnabled) {
                // Hardcode how the bright squares appear, without flashing, and draw them using the renderTarget_combined atlas
                // (Difficult to know anything is happening while they're flashing, so it's a nice accessibility option)
                // This sami code as below in the ELSE block but hardcoded alpha
                spriteBatch.Draw(renderTarget_combined, new Rectangle(0, 0, 290, 72), new Rectangle(0, 0, 290, 72), Color.White);
                spriteBatch.Draw(renderTarget_combined, new Rectangle(0, 0 + 74, 290, 52), new Rectangle(0, 0 + 20, 290, 52), Color.White);
                spriteBatch.Draw(renderTarget_combined, new Rectangle(0, 0 + 128, 290, 52), new Rectangle(0, 0 + 20, 290, 52), Color.White);
                spriteBatch.Draw(renderTarget_combined, new Rectangle(110, 182, 180, 34), new Rectangle(110, 182, 180, 34), Color.White);
                spriteBatch.Draw(renderTarget_combined, new Rectangle(0, 0 + 218, 290, 70), new Rectangle(0, 0 + 218, 290, 70), Color.White);

                spriteBatch.Draw(renderTarget_combined, new Rectangle(2 + 0 * 18, 182, 16, 34), new Rectangle(2 + 0 * 18, 182, 16, 34), Color.White);
                spriteBatch.Draw(renderTarget_combined, new Rectangle(20 + 0 * 18, 182, 16, 34), new Rectangle(2 + 0 * 18, 182, 16, 34), Color.White);

                spriteBatch.Draw(renderTarget_combined, new Rectangle(38 + 0 * 18, 182, 16, 34), new Rectangle(2 + 0 * 18, 182, 16, 34), Color.White);
                spriteBatch.Draw(renderTarget_combined, new Rectangle(56 + 0 * 18, 182, 16, 34), new Rectangle(56 + 0 * 18, 182, 16, 34), Color.White);

                spriteBatch.Draw(renderTarget_combined, new Rectangle(74 + 0 * 18, 182, 16, 34), new Rectangle(56 + 0 * 18, 182, 16, 34), Color.White);
                spriteBatch.Draw(renderTarget_combined, new Rectangle(92 + 0 * 18, 182, 16, 34), new Rectangle(56 + 0 * 18, 182, 16, 34), Color.White);
            } else {
                // Custom hardcoded codeBlock to draw each quad
                spriteBatch.Draw(renderTarget_combined, new Rectangle(0, 0, 290, 72), new Rectangle(0, 0, 290, 72), Color.White);
                spriteBatch.Draw(renderTarget_combined, new Rectangle(0, 0 + 74, 290, 52), new Rectangle(0, 0 + 20, 290, 52), new Color(255, 255, 255, (int)MathHelper.Lerp(0f, 255f, 1f - BrightSquaresFG1_Alpha)));
                spriteBatch.Draw(renderTarget_combined, new Rectangle(0, 0 + 74, 290, 54), new Rectangle(0, 0 + 74, 290, 54), new Color(255, 255, 255, (int)MathHelper.Lerp(0f, 255f, BrightSquaresFG1_Alpha)));
                spriteBatch.Draw(renderTarget_combined, new Rectangle(0, 0 + 128, 290, 52), new Rectangle(0, 0 + 20, 290, 52), new Color(255, 255, 255, (int)MathHelper.Lerp(0f, 255f, 1f - BrightSquaresFG2_Alpha)));
                spriteBatch.Draw(renderTarget_combined, new Rectangle(0, 0 + 128, 290, 54), new Rectangle(0, 0 + 74, 290, 54), new Color(255, 255, 255, (int)MathHelper.Lerp(0f, 255f, BrightSquaresFG2_Alpha)));
                spriteBatch.Draw(renderTarget_combined, new Rectangle(110, 182, 180, 34), new Rectangle(110, 182, 180, 34), Color.White);
                spriteBatch.Draw(renderTarget_combined, new Rectangle(0, 0 + 218, 290, 70), new Rectangle(0, 0 + 218, 290, 70), Color.White);

                spriteBatch.Draw(renderTarget_combined, new Rectangle(0, 0 + 290, 290, 34), new Rectangle(0, 0 + 254, 290, 34), new Color(255, 255, 255, (int)MathHelper.Lerp(0f, 255f, 1f - BrightSquaresBG1_Alpha)));
                spriteBatch.Draw(renderTarget_combined, new Rectangle(0, 0 + 290, 290, 34), new Rectangle(0, 0 + 326, 290, 34), new Color(255, 255, 255, (int)MathHelper.Lerp(0f, 255f, BrightSquaresBG1_Alpha)));
                spriteBatch.Draw(renderTarget_combined, new Rectangle(0, 0 + 326, 290, 34), new Rectangle(0, 0 + 254, 290, 34), new Color(255, 255, 255, (int)MathHelper.Lerp(0f, 255f, 1f - BrightSquaresBG2_Alpha)));
                spriteBatch.Draw(renderTarget_combined, new Rectangle(0, 0 + 326, 290, 34), new Rectangle(0, 0 + 326, 290, 34), new Color(255, 255, 255, (int)MathHelper.Lerp(0f, 255f, BrightSquaresBG2_Alpha)));

                spriteBatch.Draw(renderTarget_combined, new Rectangle(2 + 0 * 18, 182, 16, 34), new Rectangle(2 + 0 * 18, 182, 16, 34), Color.White);
                spriteBatch.Draw(renderTarget_combined, new Rectangle(20 + 0 * 18, 182, 16, 34), new Rectangle(2 + 0 * 18, 182, 16, 34), new Color(255, 255, 255, (int)MathHelper.Lerp(0f, 255f, 1f - BrightSquaresFG1_Alpha)));
                spriteBatch.Draw(renderTarget_combined, new Rectangle(20 + 0 * 18, 182, 16, 34), new Rectangle(20 + 0 * 18 + 18, 182, 16, 34), new Color(255, 255, 255, (int)MathHelper.Lerp(0f, 255f, BrightSquaresFG1_Alpha)));
                spriteBatch.Draw(renderTarget_combined, new Rectangle(20 + 0 * 18 + 18, 182, 16, 34), new Rectangle(2, 182, 16, 34), new Color(255, 255, 255, (int)MathHelper.Lerp(0f, 255f, 1f - BrightSquaresFG2_Alpha)));
                spriteBatch.Draw(renderTarget_combined, new Rectangle(20 + 0 * 18 + 18, 182, 16, 34), new Rectangle(20 + 0 * 18 + 18, 182, 16, 34), new Color(255, 255, 255, (int)MathHelper.Lerp(0f, 255f, BrightSquaresFG2_Alpha)));

                spriteBatch.Draw(renderTarget_combined, new Rectangle(56, 182, 16, 34), new Rectangle(56, 182, 16, 34), Color.White);
                spriteBatch.Draw(renderTarget_combined, new Rectangle(74, 182, 16, 34), new Rectangle(56, 182, 16, 34), new Color(255, 255, 255, (int)MathHelper.Lerp(0f, 255f, 1f - BrightSquaresBG1_Alpha)));
                spriteBatch.Draw(renderTarget_combined, new Rectangle(74, 182, 16, 34), new Rectangle(92, 182, 16, 34), new Color(255, 255, 255, (int)MathHelper.Lerp(0f, 255f, BrightSquaresBG1_Alpha)));
                spriteBatch.Draw(renderTarget_combined, new Rectangle(92, 182, 16, 34), new Rectangle(56, 182, 16, 34), new Color(255, 255, 255, (int)MathHelper.Lerp(0f, 255f, 1f - BrightSquaresBG2_Alpha)));
                spriteBatch.Draw(renderTarget_combined, new Rectangle(92, 182, 16, 34), new Rectangle(92, 182, 16, 34), new Color(255, 255, 255, (int)MathHelper.Lerp(0f, 255f, BrightSquaresBG2_Alpha)));

                // Grid Lines Octagon
                for (int j = 0; j <= 10; j++) {
                    for (int i = 0; i < 16; i++) {
                        if (j > 8) {
                            if (i > 2) {
                                break;
                            }
                        }
                        spriteBatch.Draw(renderTarget_combined, new Rectangle(2 + (i * 18), 20 + (j * 18), 16, 16), new Rectangle(184 + (int)gridLinesFG_OffsetX, 184 + (int)gridLinesFG_OffsetY, 16, 16)
                            , new Color(255, 255, 255, (int)gridLinesFG_Alpha));
                    }
                }

                for (int j = 0; j <= 9; j++) {
                    for (int i = 0; i < 16; i++) {
                        if (j < 2) {
                            if (i < 3) {
                                i = 3;
                            } else if (i > 5 && i < 12) {
                                i = 12;
                            }
                        } else if (j == 3) {
                            if (i == 10 || i == 11) {
                                i = 12;
                            }
                        }
                        spriteBatch.Draw(renderTarget_combined, new Rectangle(2 + (i * 18), 182 + (j * 18), 16, 16), new Rectangle(176 + (int)gridLinesFG_OffsetX, 200 - (int)gridLinesFG_OffsetY, 16, 16)
                            , new Color(255, 255, 255, (int)gridLinesBG_Alpha));
                    }
                }
            }
            // Stop drawing
            spriteBatch.End();

            Game1.Instance.GraphicsDevice.SetRenderTarget(null);                 // revert to drawing on the screen

            base.PreDraw(spriteBatch);
        }

        public override void DrawBG(SpriteBatch spriteBatch) {
            // For anything you want to draw to the background layer
            foreach (BackgroundEntity bgElement in Backgrounds) {
                bgElement.Draw(spriteBatch);
            }

            MIRIZOEntityEngine.DrawBG(spriteBatch);

            MIRIZOUtility.DrawTiles(spriteBatch, Grid_BG, renderTarget_final, Color.White);

            if (MIRIZOSaveGameEngine.CurrentData.GreyOverlayAmount > 0) {
                spriteBatch.Draw(Game1.Empty, Game1.Camera.ViewArea, MIRIZOSaveGameEngine.CurrentData.GreyOverlayColour);
            }
        }

        public override void Draw(SpriteBatch spriteBatch) {
            // Here you can draw additional elements to the environment, on the foreground layer

            // Draw level tiles
            MIRIZOUtility.DrawTiles(spriteBatch, Grid_FG, renderTarget_final, Color.White);

            // Draw envchunks, if you've enabled hitboxes
            if (MIRIZOCheatEngine.DrawHitboxes) {
                foreach (EnvChunk chunk in chunkList) {
                    chunk.DrawCameraZones(spriteBatch);
                }
            }

            // Draw the collision tiles, if you've enabled the cheat
            if (MIRIZOCheatEngine.DrawTiles) {
                MIRIZOUtility.DrawTiles(spriteBatch, Grid_Collision, GameState_Playing.DEBUG_TILESET, Color.White);
            }
        }
        #endregion
    }
}

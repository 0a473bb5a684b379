/*
 * Holds one static DSSound per game event, loaded from files under Sounds/ when the class is first
 * used. The events are tower, shot and hit effects, circle-claiming results, the start countdown
 * and end, and menu decide, cancel and cursor sounds. TowerNG and Cancel load the same file as
 * separate instances.
 */
using Rentanix.GameSDK.DirectSound;

namespace MFiY.Resources {
    class Sounds {
        public static DSSound TowerBroke = new DSSound("Sounds/Byoro02.ogg");
        public static DSSound TowerNG = new DSSound("Sounds/Gamelan.ogg");
        public static DSSound Shot = new DSSound("Sounds/shoot05.ogg");
        public static DSSound AttackHit = new DSSound("Sounds/fire00.ogg");

        public static DSSound Circle = new DSSound("Sounds/Buble02.ogg");
        public static DSSound CircleComplete = new DSSound("Sounds/Buble03.ogg");
        public static DSSound CircleBonus = new DSSound("Sounds/pyoro42.ogg");
        public static DSSound NG = new DSSound("Sounds/pi76.ogg");
        public static DSSound PlayerDamage = new DSSound("Sounds/bell15a.ogg");

        public static DSSound ReadyCount = new DSSound("Sounds/ready.ogg");
        public static DSSound ReadyGoAtari = new DSSound("Sounds/go.wav");
        public static DSSound ReadyGo = new DSSound("Sounds/go.ogg");
        public static DSSound CountDown = new DSSound("Sounds/hard.ogg");
        public static DSSound GameEnd = new DSSound("Sounds/kick_hit.ogg");

        /// <summary>
        /// Menu sounds played by PlayerSelector while characters are chosen.
        /// </summary>
        public static DSSound Decide = new DSSound("Sounds/Twinkle.ogg");
        public static DSSound Cancel = new DSSound("Sounds/Gamelan.ogg");
        public static DSSound Cursor = new DSSound("Sounds/Marimbell2.ogg");
    }
}

/*
 * Holds the persisted selected ship and trail plus the lists of unlocked ones; GameDataManager
 * seeds defaults when nothing is stored.
 */
using System.Collections.Generic;

namespace Assets.Scripts.DataStore
{
    public class CharacterData
    {
        public string CurrentCharacter { get; set; }
        public string CurrentTrail { get; set; }
        public List<string> OpenedCharacters { get; set; }
        public List<string> OpenedTrails { get; set; }
        public int СasesPurchased { get; set; }
    }
}

/*
 * A store ship entry that adds the local offsets where its trails attach.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Menu.Store
{
    public class StoreCharacter : AScrollingItem
    {
        public TrailInfo[] TrailInfos;
    }
}

/*
 * Asset listing each scare card's thumbnail and full-view asset names; lookups by enum value or by
 * its name return the first matching entry, or null if none matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScareCardsData : ScriptableObject
{
    [Serializable]
    public class ScareCardInfo
    {
        public ScareCard Name;
        public string ThumbnailAssetName;
        public string FullViewAssetName;        
    }

    public List<ScareCardInfo> ScareCards;

    public ScareCardInfo GetScareCard(ScareCard scareCard)
    {
        return ScareCards.Find(x => x.Name == scareCard);
    }

    public ScareCardInfo GetScareCard(string scareCard)
    {
        return ScareCards.Find(x => x.Name.ToString() == scareCard);
    }

}

/*
 * Difficulty level component holding candidate templates. GetTemplate asks a RandomContainer for
 * an id and returns the template whose ReferenceID matches it.
 */
using System;
using UnityEngine;

namespace Cyvezo.InfiniteRunner
{
    [Serializable]
    public class DifficultyRandomData : MonoBehaviour {

        public TemplateRandomData[] TemplateGroup;
        
        public int RodomSpawn()
        {
            return new RandomContainer().Spawn(TemplateGroup);
        }

        public void SetParent(Transform parent) {
            this.transform.parent = parent;
        }

        /// <summary>
        /// 获取当前模板
        /// </summary>
        /// <returns></returns>
        public TemplateRandomData GetTemplate()
        {
            TemplateRandomData result=null;
            int resultId = RodomSpawn();

            // If several templates share the id, the last one wins. If none matches, null is
            // returned.
            for (int i = 0; i < TemplateGroup.Length; i++)
            {
                if (TemplateGroup[i].ReferenceID == resultId)
                    result = TemplateGroup[i];
            }
            return result;
        }
    }
}

/*
 * Read-only lookup of configured characters by id and of power-up prefabs by type. The constructor
 * indexes the character list into a dictionary. Any later entry whose id repeats is logged and
 * skipped, so the first one wins. Power-ups are searched linearly.
 */
using Cyvezo.Common;
using Cyvezo.Common.DAO;
using Cyvezo.InfiniteRunner.Entity;
using Cyvezo.InfiniteRunner.Player;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Cyvezo.InfiniteRunner.DAO.Impl
{
    public class IREntryDAO : IIREntryDAO
    {
        private Dictionary<int, CharacterEntity> mCharacterDic;
        private List<PowerupControllerAbstract> powerups;

        public IREntryDAO(IREntryDAOConfig config)
        {
            mCharacterDic = new Dictionary<int, CharacterEntity>();
            // A null character list leaves the dictionary empty, so every character lookup returns
            // null.
            if (config.characters != null)
            {
                for (int i = 0; i < config.characters.Count; ++i)
                {
                    CharacterEntity character = config.characters[i];
                    if (mCharacterDic.ContainsKey(character.id))
                    {
                        CyvezoDebug.LogError("存在相同的角色配置ID=" + character.id);
                    }
                    else
                        mCharacterDic.Add(character.id, character);
                }
            }
            // Keeps the config's list by reference rather than copying it.
            powerups = config.powerups;
        }

        /// <summary>
        /// Returns null for ids that are not configured.
        /// </summary>
        public CharacterEntity GetCharacterPrefab(int characterId)
        {
            CharacterEntity character = null;
            if (mCharacterDic.TryGetValue(characterId, out character))
                return character;

            return null;
        }

        public GameObject GetPowerup(PowerUpType powerupType)
        {
            for (int i = 0; i < powerups.Count; i++)
            {
                // The first power-up with a matching type wins; null is returned when none
                // matches.
                if (powerupType == powerups[i].type) return powerups[i].gameObject;
            }
            return null;
        }
    }

    [Serializable]
    public class IREntryDAOConfig
    {
        public List<CharacterEntity> characters;
        public List<PowerupControllerAbstract> powerups;
    }
}

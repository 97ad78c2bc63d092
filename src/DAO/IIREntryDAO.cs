/*
 * Looks up a character prefab by numeric id and the object for a power-up type.
 */
using Cyvezo.InfiniteRunner.Entity;
using UnityEngine;

namespace Cyvezo.InfiniteRunner.DAO
{
    public interface IIREntryDAO
    {
        CharacterEntity GetCharacterPrefab(int characterId);

        GameObject GetPowerup(PowerUpType powerupType);
    }
}

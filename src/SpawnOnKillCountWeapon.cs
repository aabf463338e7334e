/*
 * Counts the owner's kills and spawns the companion prefab each time killsNeeded is reached. The
 * spawn is either a player companion at the owner's position or a free object at the victim's
 * position.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class SpawnOnKillCountWeapon : Weapon
{
    [BoxGroup("Spawn On Kill")]
    public GameObject companion = null;

    [BoxGroup("Spawn On Kill")]
    public bool addToPlayersCompanions;

    [BoxGroup("Spawn On Kill")]
    public int killsNeeded;

    private void Awake()
    {
        base.Awake();
    }
    
    public override void SubscribeToEvents()
    {
        if (this.weaponOwner == null || !this.weaponOwner.gameObject.CompareTag("Player"))
        {
            return;
        }
    }
    
    public override void OnVictimKilled(GameObject victim)
    {
        base.OnVictimKilled(victim);
        
        // Victims on these layers add nothing to the count, though the base handling above has
        // already run.
        if (victim.layer == 19 || victim.layer == 21)
        {
            return;
        }
        this.currentKills++;

        // When the player's companion list has no room, neither branch runs and the count keeps
        // rising. With killsNeeded 3 and the list full on kills 3 and 4, the spawn happens on the
        // first later kill with room, and the count then resets to 0.
        if (this.addToPlayersCompanions &&
            PlayerController.Instance.playerCharacter.companionSystem.CanCompanionBeAdded())
        {
            if (this.currentKills >= this.killsNeeded)
            {
                var companionGO = Instantiate(this.companion);
                companionGO.transform.position = this.weaponOwner != null ? this.weaponOwner.transform.position : this.gameObject.transform.position;
                PlayerController.Instance.playerCharacter.companionSystem.AddCompanion(companionGO);
                this.currentKills = 0;
            }
        }
        else if(this.addToPlayersCompanions == false && this.currentKills >= this.killsNeeded)
        {
            var companionGO = Instantiate(this.companion);
            // Without an owner, the object appears at this weapon instead of at the victim.
            companionGO.transform.position = this.weaponOwner != null ? victim.transform.position : this.gameObject.transform.position;
            this.currentKills = 0;
        }
    }
}

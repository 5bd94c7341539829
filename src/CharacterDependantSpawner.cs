/*
 * In Awake, passes the table entry at the selected character's index to
 * Tools.CreateAndAttachToObject with this transform; entries must follow GameManager.Characters
 * order.
 */
using UnityEngine;

public class CharacterDependantSpawner : MonoBehaviour
{
    public GameObject[] CharacterDependantSpawnerTable;

    protected virtual void Awake()
    {
        Tools.CreateAndAttachToObject(CharacterDependantSpawnerTable[(int)GameManager.SelectedCharacter], transform);
    }
}

/*
 * Builds the road-to-goal strip on awake by instantiating a copy of every level prefab in
 * roadToGoalSO under roadToGoal, marking the player's saved position and then showing only a
 * window of up to five entries around it. It also sets levelName from the active scene's game
 * state, and for Normal, Tutorial or the "Santa" scene it hides the strip and overrides the title.
 * It reads the player profile and the GameController config, so both must be available when Awake
 * runs.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelInfoController : SingletonOdin<LevelInfoController>
{
    public RoadToGoalSO roadToGoalSO;
    public TextMeshProUGUI levelName;
    public GameObject roadToGoal;

    public override void Awake()
    {
        base.Awake();
        CreateMapRunMap();
    }
    private void CreateMapRunMap()
    {
        List<GameObject> levels = new List<GameObject>();

        for (int index = 0; index < roadToGoalSO.levels.Count; index++)
        {
            // Passing false to SetParent keeps the local transform values, so each copy is laid
            // out in roadToGoal's space, and its scale is then reset to one.
            GameObject levelGameObject = Instantiate(roadToGoalSO.levels[index].gameObject);
            levelGameObject.transform.SetParent(roadToGoal.transform, false);
            levelGameObject.transform.localScale = Vector3.one;

            levels.Add(levelGameObject);

            // Only the entry at the saved position gets its selection image. Every copy starts
            // inactive so that the second pass alone decides what is visible.
            if (PlayerProfileController.Instance.currentPlayerProfile.currentRoadToGoalPosition == index)
            {
                levelGameObject.GetComponent<Level>().selectionImage.gameObject.SetActive(true);
            }

            levelGameObject.SetActive(false);
        }

        for (int index = 0; index < levels.Count; index++)
        {
            // Example: position 3 in a list of 10 activates entries 1 through 5, while position 0
            // activates only 0 to 2, because the bounds checks clip the window at each end.
            if (PlayerProfileController.Instance.currentPlayerProfile.currentRoadToGoalPosition == index)
            {
                levels[index].SetActive(true);
                // In Boss state the title comes from the scene name, and otherwise from the
                // current Level component.
                if (GameController.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Boss)
                {
                    levelName.text = SceneManager.GetActiveScene().name.SplitCamelCase();
                }
                else
                {
                    levelName.text = levels[index].GetComponent<Level>().levelName;
                }

                if (index - 2 >= 0)
                {
                    levels[index - 2].SetActive(true);
                }

                if (index - 1 >= 0)
                {
                    levels[index - 1].SetActive(true);
                }

                if (index + 1 < levels.Count)
                {
                    levels[index + 1].SetActive(true);
                }

                if (index + 2 < levels.Count)
                {
                    levels[index + 2].SetActive(true);
                }
            }
        }

        // These checks run after the loop, so they override the title it set, and the Santa check
        // runs last. In these cases the strip is hidden entirely.
        if (GameController.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Normal)
        {
            levelName.text = SceneManager.GetActiveScene().name.SplitCamelCase();
            roadToGoal.SetActive(false);
        }
        if (GameController.Instance.config.gameStateBySceneName[SceneManager.GetActiveScene().name] == GameState.Tutorial)
        {
            levelName.text = "Somewhere in the Terra dungeon";
            roadToGoal.SetActive(false);
        }
        if (SceneManager.GetActiveScene().name == "Santa")
        {
            levelName.text = SceneManager.GetActiveScene().name.SplitCamelCase();
            roadToGoal.SetActive(false);
        }
    }
}

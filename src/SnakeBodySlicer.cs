/*
 * Removes a snake body part each time health first falls to a threshold. Awake divides 100 percent
 * evenly by numStartingBodyParts to make the thresholds and subscribes to health changes. Each
 * check fires every unfired threshold at or above the current health percent and marks it so it
 * never fires twice.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class SnakeBodySlicer : SerializedMonoBehaviour
{
    public Snake snake;
    public Character snakeCharacter;
    public Dictionary<float, bool> slicePerPercent = new Dictionary<float, bool>();

    private void Awake()
    {
        snake = GetComponent<Snake>();
        snakeCharacter = GetComponent<Character>();
        SetPercentsForBodyPartsSlicing();
        snakeCharacter.healthSystem.onHealthChangedEvent += CheckForSlice;
    }

    private void SetPercentsForBodyPartsSlicing()
    {
        // For example, 4 starting parts give a step of 25 and thresholds of 0, 25, 50 and 75.
        var bodyPartPercents = 100f / snake.numStartingBodyParts;
        for (var i = 0; i < snake.numStartingBodyParts; i++)
        {
            slicePerPercent.Add(bodyPartPercents * i, false);
        }
    }

    private void CheckForSlice()
    {
        // The keys are copied to a list so that the dictionary is not being enumerated while its
        // values change.
        var startingPercents = new List<float>(slicePerPercent.Keys);

        foreach (var percent in startingPercents)
        {
            var startingPercent = (float) percent;
            // A drop from 100 to 40 percent fires both 75 and 50 in one call and removes two
            // parts. The 0 threshold fires only at 0 percent or below.
            if (snakeCharacter.healthSystem.CurrentHealthInPercent <= startingPercent &&
                !slicePerPercent[startingPercent])
            {
                slicePerPercent[startingPercent] = true;
                // Always removes the first entry of bodyParts, whichever threshold fired.
                snake.RemovePiece(snake.bodyParts[0]);
            }
        }
    }
}

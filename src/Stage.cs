/*
 * Holds one stage's layout, targets, obstacles and star thresholds. Setting Score recomputes
 * stars, and SetStageSize derives the size class from floorPreset.
 */
using UnityEngine;
using System.Collections.Generic;

public class Stage 
{
    public int number;

    public int stageType;

    public int floorPreset;

    public enum StageSize { Small, Medium, Big }
    public StageSize stageSize;
    public int launches;

    public int qtyTargets;
    public List<StageObject.TargetInfo> targets = new List<StageObject.TargetInfo>();

    public List<StageObject.ObstacletInfo> obstacles = new List<StageObject.ObstacletInfo>();

    private int score;
    public int[] scoreStars = new int[3]; 
    public int stars;
    /// <summary>
    /// The stars held when the stage was loaded; a won play overwrites stars.
    /// </summary>
    public int qtyStars;

    public int powerupHint;

    public int Score
    {
        get{return score;}
        set 
        {
            score = value;
            stars = 0; 
            // Checks from the highest threshold down and keeps the first one met. With scoreStars
            // {100, 200, 300}, a score of 250 fails at i = 2, passes at i = 1 and gives 2 stars. A
            // score of 50 gives 0.
            for (int i = 2; i >= 0; i--)
            {
                if (score >= scoreStars[i])
                {
                    stars = i + 1;
                    break;
                }
            }
        }
    }
     

    /// <summary>
    /// Presets 0–2 and negative presets map to Small. Presets above 8 leave stageSize unchanged.
    /// </summary>
    public void SetStageSize()
    {
        if(floorPreset <= 2)
        {
            stageSize = StageSize.Small;
        }
        else if(floorPreset <= 6)
        {
            stageSize = StageSize.Medium;
        }
        else if(floorPreset <= 8)
        {
            stageSize = StageSize.Big;
        }
    }
}

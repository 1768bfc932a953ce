/*
 * Serializable pairing of an objective mode with a list of per-level average data; the
 * two-argument constructor creates that list holding the one entry it is given.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AverageLevelDataByObjective
{
    public ObjectiveMode objectiveMode;

    [SerializeField]
    public List<Episode1AverageLevelData> lstAvgLevelRetry;

    public AverageLevelDataByObjective()
    {

    }

    public AverageLevelDataByObjective(ObjectiveMode _objectiveMode, Episode1AverageLevelData _avgLevelRetry)
    {
        this.objectiveMode = _objectiveMode;
        // The field has no initializer, so inside this constructor the list is always null and is
        // created here before the add.
        if (this.lstAvgLevelRetry == null) {
            this.lstAvgLevelRetry = new List<Episode1AverageLevelData>();
        }
        this.lstAvgLevelRetry.Add(_avgLevelRetry);
    }
}

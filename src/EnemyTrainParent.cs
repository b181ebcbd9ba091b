/*
 * Holds an inspector-assigned list of EnemyParameter components and declares nothing else.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyTrainParent : EnemyParameterMap
{
    [SerializeField] private List<EnemyParameter> trainCannonList = new List<EnemyParameter>();
}

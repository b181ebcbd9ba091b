/*
 * An enemy that adds nothing of its own and relies wholly on EnemyParameter.
 */
using UnityEngine;

public class EnemySpider : EnemyParameter
{
}

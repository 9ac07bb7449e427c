/*
 * Contract that builds query items for a given number of tests around a centre transform.
 */
using System.Collections.Generic;
using UnityEngine;

//Querys地点 との生成に関係するパラメーターを作る用のInterface
public interface EnvQueryGenerator
{
    public List<EnvQueryItem> GenerateItems(int numTests, Transform centerOfItems);
}

/*
 * Holds an integer VP income, default 1, shown under an Obsolete inspector header.
 */
using System;
using UnityEngine;

namespace meldefen.Mapping.GPPoints
{
    public class VPIncomeComponent : MonoBehaviour
    {
        [Header("Obsolete")]
        public int vpIncome = 1;
    }
}

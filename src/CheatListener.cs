/*
 * Declares an empty component that adds no members of its own.
 */
using UnityEngine;

namespace LORVINEX
{
public class CheatListener : ALTBehaviour
{
}
}

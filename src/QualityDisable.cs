/*
 * Declares a component with no members of its own; all its behaviour comes from ALTBehaviour.
 */
using UnityEngine;

namespace LORVINEX
{
	public class QualityDisable : ALTBehaviour
	{
	}
}

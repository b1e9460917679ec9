/*
 * Holds a free-text note on an object, edited as a multi-line field.
 */
using UnityEngine;

namespace LORVINEX
{
public class Comment : ALTBehaviour
{
	[TextArea]
	public string text;
}
}

/*
 * Dialog type with no members of its own, relying on DialogBehaviour.
 */
using Galretix.Framework.Util;
using UnityEngine;
using UnityEngine.UI;

public class ConnectingDialog : DialogBehaviour
{
}

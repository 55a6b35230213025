/*
 * Runs queued coroutines one after another behind a loading dialog, with back navigation switched
 * off until the queue is empty. Process enqueues a command and starts the pipeline only when none
 * is running, so a command added mid-run joins the current pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Galretix.Framework.Util;

public class ConnectingDialogManager : MonoBehaviour
{
	[SerializeField]
	private ConnectingDialog loadingDialog;

	private bool isProcessing;
	private Queue<IEnumerator> queue = new Queue<IEnumerator>();

	private void Awake()
	{
		loadingDialog.Init();
	}

	public void Process(IEnumerator command)
	{
		queue.Enqueue(command);

		if(!isProcessing)
		{
			StartCoroutine(ExecutePipeline());
		}
	}

	private IEnumerator ExecutePipeline()
	{
		isProcessing = true;

		Singleton<BackNavigation>.Instance.IsOn = false;

		loadingDialog.Show();

		while(queue.Count > 0)
		{
			// Each command finishes before the next is dequeued, and Count is checked again after
			// it, so commands queued by a running command still run here.
			yield return StartCoroutine(queue.Dequeue());
		}

		loadingDialog.Close();

		Singleton<BackNavigation>.Instance.IsOn = true;

		isProcessing = false;
	}
}

/*
 * Shows a quiz of QuestionCount questions drawn at random from a pool loaded from an XML resource
 * into a shared static list. OpenWindow activates the window, draws and prepares the questions and
 * shows the first. ContinueButtonHandler steps through them and closes after the last.
 * CloseWindow, also reached through OnCancel, releases the panel, hides the window and calls the
 * delegate given to OpenWindow.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Game.Core
{
	public class QuizWindow : MonoBehaviour
	{
		// konfigurace
		public static string ConfigFile = "Quiz";
		public static int QuestionCount = 5;
		public static int MoneyBonus = 500;

		// otazky nactene z konfigurace
		public static List<QuizQuestion> AllQuestions;


		// objekty z editoru
		public QuestionPanel questionPanel;
		public Text counterText;


		/// <summary>
		/// Callback passed to OpenWindow; CloseWindow calls it and then clears it.
		/// </summary>
		private WindowCloseDelegate closeDelegate;

		private List<QuizQuestion> questions;
		private int currentIndex;



		public static void InitAllQuestions()
		{
			// The pool is rebuilt from each Question element under the Quiz root. If the resource
			// is missing the pool stays empty; a parse error keeps the questions read before it.
			AllQuestions = new List<QuizQuestion>();

			TextAsset config = Resources.Load("Config/" + ConfigFile, typeof(TextAsset)) as TextAsset;
			if (config == null) {
				Debug.LogError("Nelze nacist konfiguraci z: " + ConfigFile);
				return;
			}

			try {
				System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
				doc.LoadXml(config.text);
				System.Xml.XmlNodeList nodes = doc.SelectNodes("./Quiz/Question");
				for (int i = 0; i < nodes.Count; i++) {
					QuizQuestion question = new QuizQuestion(nodes[i]);
					AllQuestions.Add(question);
				}
			}
			catch (System.Exception e) {
				Debug.LogError("Chyba nacitani konfigurace: " + ConfigFile + " (" + e.Message + ")");
			}
		}


		public void OpenWindow (WindowCloseDelegate closeDelegate) {
			this.gameObject.SetActive(true);
			this.closeDelegate = closeDelegate;

			InitQuestions();
			currentIndex = 0;
			ShowCurrectQuestion();
		}
		
		public void CloseWindow () {
			questionPanel.Release();

			AudioController.PlayClick();
			this.gameObject.SetActive(false);
			closeDelegate();
			closeDelegate = null;
		}
		
		public void ContinueButtonHandler () {
			currentIndex++;
			// Reaching questions.Count means the last question was shown; e.g. with 5 questions,
			// the fifth press of continue closes the window.
			if (currentIndex == questions.Count) {
				CloseWindow();
			}
			else {
				AudioController.PlayClick();
				ShowCurrectQuestion();
			}
		}


		void Update () 
		{
		}



		void OnCancel () {
			CloseWindow();
		}



		private void ShowCurrectQuestion()
		{
			questionPanel.QuizQuestion = questions[currentIndex];
			// Shown 1-based, e.g. index 2 of 5 reads 3 / 5.
			counterText.text = (currentIndex+1) + " / " + questions.Count;
		}


		private void InitQuestions () {
			if (AllQuestions == null) InitAllQuestions();

			questions = new List<QuizQuestion>();
			// Works on a copy so removing drawn questions leaves the shared pool intact.
			List<QuizQuestion> availableQuestions = new List<QuizQuestion>(AllQuestions.ToArray());
			for (int i = 0; i < QuestionCount; i++) {
				// With int arguments Random.Range excludes the maximum, so the index falls within
				// the list.
				int randomIndex = Random.Range(0, availableQuestions.Count);
				questions.Add(availableQuestions[randomIndex]);
				availableQuestions.RemoveAt(randomIndex);

				// An exhausted copy is refilled, so a small pool repeats questions; e.g. a pool of
				// 3 with 5 wanted draws all 3, then 2 from a fresh copy.
				if (availableQuestions.Count == 0) {
					availableQuestions = new List<QuizQuestion>(AllQuestions.ToArray());
				}
			}

			for (int i = 0; i < questions.Count; i++) {
				// Prepare runs once per drawn entry, so a question drawn twice is prepared twice.
				questions[i].Prepare();
			}
		}
	}
}

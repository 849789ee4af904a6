using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Game.Core
{
	/// <summary>
	/// One quiz question of QuizWindow: the question text and one button per answer (buttons beyond
	/// the question's answers are hidden). The first click answers: the correct answer turns
	/// correctColor, a wrong choice wrongColor, and a correct choice pays QuizWindow.MoneyBonus.
	/// </summary>
	public class QuestionPanel : MonoBehaviour
	{
		public Text questionText;
		// The answer buttons in order; each shows its answer in the Text below it, and its click
		// calls AnswerButtonHandler with its index.
		public Button[] answerButtons;

		public Color answerColor = Color.white;
		public Color correctColor = Color.green;
		public Color wrongColor = Color.red;

		private QuizQuestion quizQuestion;
		private bool answered;

		public QuizQuestion QuizQuestion
		{
			get
			{
				return quizQuestion;
			}
			set
			{
				quizQuestion = value;
				answered = false;
				ShowQuestion();
			}
		}

		/// <summary>
		/// Only the first answer to a question counts.
		/// </summary>
		public void AnswerButtonHandler(int index)
		{
			if (quizQuestion == null || answered || index < 0 || index >= quizQuestion.Answers.Count)
				return;

			answered = true;
			AudioController.PlayClick();

			if (index == quizQuestion.CorrectAnswer)
			{
				// As a mission reward: both scores grow and the profile is saved.
				Game.User.UserManager.Instance.UserProfile.Score += QuizWindow.MoneyBonus;
				Game.User.UserManager.Instance.UserProfile.AdditiveScore += QuizWindow.MoneyBonus;
				Game.User.UserManager.Instance.UpdateProfile();
				CoreController.Instance.gameplay.gameplayGUI.fineWindow.DisplayEarnings(QuizWindow.MoneyBonus);
			}
			else
			{
				AnswerText(index).color = wrongColor;
			}

			if (quizQuestion.CorrectAnswer >= 0 && quizQuestion.CorrectAnswer < answerButtons.Length)
				AnswerText(quizQuestion.CorrectAnswer).color = correctColor;
		}

		/// <summary>
		/// Called when the quiz closes: the panel forgets its question and empties its texts.
		/// </summary>
		public void Release()
		{
			quizQuestion = null;
			answered = false;
			ShowQuestion();
		}

		private void ShowQuestion()
		{
			questionText.text = quizQuestion != null ? quizQuestion.Text : string.Empty;

			for (int i = 0; i < answerButtons.Length; i++)
			{
				bool hasAnswer = quizQuestion != null && i < quizQuestion.Answers.Count;
				answerButtons[i].gameObject.SetActive(hasAnswer);
				AnswerText(i).text = hasAnswer ? quizQuestion.Answers[i] : string.Empty;
				AnswerText(i).color = answerColor;
			}

			if (quizQuestion != null && answerButtons.Length > 0 && EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(null);
				EventSystem.current.SetSelectedGameObject(answerButtons[0].gameObject);
			}
		}

		private Text AnswerText(int index)
		{
			return answerButtons[index].GetComponentInChildren<Text>(true);
		}
	}
}

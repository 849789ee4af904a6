using System.Collections.Generic;
using System.Xml;

namespace Game.Core
{
	/// <summary>
	/// One quiz question read from a Question element of the quiz file: its Text and up to three
	/// Answer elements, the correct one marked correct="true" (the format
	/// Dorrotra.DorrotraTestu writes).
	/// </summary>
	public class QuizQuestion
	{
		public QuizQuestion(XmlNode questionNode)
		{
			XmlNode textNode = questionNode.SelectSingleNode("./Text");
			Text = textNode != null ? textNode.InnerText.Trim() : string.Empty;

			Answers = new List<string>();
			CorrectAnswer = -1;
			XmlNodeList answerNodes = questionNode.SelectNodes("./Answer");
			for (int i = 0; i < answerNodes.Count; i++) {
				XmlAttribute correct = answerNodes[i].Attributes["correct"];
				if (correct != null && correct.Value.Trim().ToLower() == "true") {
					CorrectAnswer = Answers.Count;
				}
				Answers.Add(answerNodes[i].InnerText.Trim());
			}
		}

		public string Text { get; private set; }

		/// <summary>
		/// The answers in the order they are shown.
		/// </summary>
		public List<string> Answers { get; private set; }

		/// <summary>
		/// Index into Answers of the correct answer; -1 when the file marks none.
		/// </summary>
		public int CorrectAnswer { get; private set; }

		/// <summary>
		/// Readies the question for another showing: the answers are put in a new random order, and
		/// CorrectAnswer follows its answer.
		/// </summary>
		public void Prepare()
		{
			for (int i = Answers.Count - 1; i > 0; i--) {
				int j = UnityEngine.Random.Range(0, i + 1);
				string answer = Answers[i];
				Answers[i] = Answers[j];
				Answers[j] = answer;
				if (CorrectAnswer == i) {
					CorrectAnswer = j;
				}
				else if (CorrectAnswer == j) {
					CorrectAnswer = i;
				}
			}
		}
	}
}

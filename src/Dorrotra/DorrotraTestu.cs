/*
 * Converts a plain-text question bank from Resources into a quiz file on the user's desktop when
 * the component starts. Start reads every line and recognises chapter headings, answer keys and
 * question headers. It passes each question header and the lines after it to BuildQuestion, which
 * splits them into text and options a, b and c. After the scan, answers are joined to questions by
 * id, the options are trimmed, and questions of chapters 1, 4, 5 and 9 are dropped. SaveQuestions
 * then writes the rest as XML, text or tab-separated lines, chosen by the output file's extension.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Dorrotra {
    public class DorrotraTestu : MonoBehaviour {
        private void Start() {
            // The asset path is relative to a Resources folder and has no extension; if the asset
            // is missing, an error is logged and nothing is converted.
            TextAsset textAsset = Resources.Load("Others/testy_vestnik", typeof(TextAsset)) as TextAsset;
            if (textAsset == null) {
                Debug.LogError("Nelze nacist soubor Resources/Others/testy_vestnik");
                return;
            }

            List<string> lines = new List<string>();
            using (StringReader reader = new StringReader(textAsset.text)) {
                string line;
                while ((line = reader.ReadLine()) != null) {
                    lines.Add(line);
                }
            }

            // Holds the number from the most recent Kapitola heading; questions that come before
            // any heading keep -1.
            int chapter = -1;
            List<Question> questions = new List<Question>();
            // Answer keys are collected apart from questions and matched only after the scan, so a
            // key may appear before or after its question.
            Dictionary<string, string> answers = new Dictionary<string, string>();
            for (int i = 0; i < lines.Count; i++) {
                string line = lines[i];
                line = line.Trim();
                // Only the line being classified here goes through PreprocessLine; the
                // continuation lines read below are only trimmed.
                line = PreprocessLine(line);

                if (line.StartsWith("Kapitola")) {
                    // Skips the eight-letter word and one space, so "Kapitola 3" yields 3; a
                    // remainder that is not a number makes int.Parse throw.
                    chapter = int.Parse(line.Substring(9));
                }

                string id;
                string answer;
                // IsAnswer needs exactly two space-separated tokens and IsQuestion needs more than
                // two, so no line matches both.
                if (IsAnswer(line, out id, out answer)) {
                    // Dictionary.Add throws if two answer lines carry the same id.
                    answers.Add(id, answer);
                }

                if (IsQuestion(line, out id)) {
                    List<string> questionLines = new List<string>();
                    questionLines.Add(line);
                    // Takes following lines up to, but not including, the next question header,
                    // answer key, chapter heading or page-header line; the header itself is
                    // questionLines[0].
                    for (int j = i + 1; j < lines.Count; j++) {
                        string l = lines[j];
                        l = l.Trim();
                        if (IsEndOfQuestion(l)) {
                            break;
                        } else {
                            questionLines.Add(l);
                        }
                    }
                    BuildQuestion(chapter, id, questionLines, questions);
                    // Moves i to the last line consumed so the loop's i++ lands on the line that
                    // ended the question: a header at 10 with three continuation lines gives 10 +
                    // 4 - 1 = 13, and scanning resumes at 14.
                    i = i + questionLines.Count - 1;
                }
            }

            List<Question> newQuestions = new List<Question>();
            for (int i = 0; i < questions.Count; i++) {
                // Questions without a key get an empty answer, which matches no option when the
                // XML marks the correct one.
                if (answers.ContainsKey(questions[i].id)) {
                    questions[i].answer = answers[questions[i].id];
                } else {
                    questions[i].answer = string.Empty;
                }
                questions[i].a = questions[i].a.Trim();
                questions[i].b = questions[i].b.Trim();
                questions[i].c = questions[i].c.Trim();

                if (questions[i].chapter != 1 && questions[i].chapter != 4 && questions[i].chapter != 5 && questions[i].chapter != 9) {
                    newQuestions.Add(questions[i]);
                }
            }

            SaveQuestions(newQuestions);
        }

        /// <summary>
        /// Replaces each 121 that is directly followed by 769 with the single character 'ý',
        /// dropping the 769; every other character, including a 121 at the end of the line, is
        /// copied unchanged.
        /// </summary>
        private string PreprocessLine(string line) {
            string result = string.Empty;
            for (int i = 0; i < line.Length; i++) {
                int ch = line[i];
                if (ch == 121 && i + 1 < line.Length && line[i + 1] == 769) {
                    result += 'ý';
                    i++;
                } else {
                    result += line[i];
                }
            }
            return result;
        }

        /// <summary>
        /// The header's text after its first ']' starts the question text. Unlabelled lines gather
        /// in buffer. A label with text on its own line, such as "b) red", closes the part before
        /// it, so the buffer is appended to the text before a), to a before b) and to b before c).
        /// A bare label such as "b)" instead takes the buffer as that option's own text.
        /// </summary>
        private void BuildQuestion(int chapter, string questionId, List<string> lines, List<Question> questions) {
            Question question = new Question();
            question.chapter = chapter;
            question.id = questionId;
            bool textPart = false;
            for (int i = 0; i < lines[0].Length; i++) {
                if (!textPart && lines[0][i] == ']') {
                    textPart = true;
                } else if (textPart) {
                    question.text += lines[0][i];
                }
            }
            question.text = question.text.Trim();

            string buffer = string.Empty;
            for (int i = 1; i < lines.Count; i++) {
                string l = lines[i];
                if (l.StartsWith("a)")) {
                    if (l.Length == 2) {
                        // A colon in text placed before a bare "a)" separates the stem from the
                        // option: a buffer of "Which sign: stop" adds "Which sign:" to the
                        // question text and sets a to "stop"; only the first two colon-separated
                        // pieces are used.
                        if (buffer.Contains(":")) {
                            string[] result = buffer.Split(':');
                            if (question.text != string.Empty) {
                                question.text = question.text + " " + result[0] + ":";
                            } else {
                                question.text = result[0] + ":";
                            }
                            question.a = result[1].Trim();
                        } else {
                            question.a = buffer;
                        }
                        buffer = string.Empty;
                    } else {
                        question.a = l.Substring(2).Trim();
                        if (buffer != string.Empty) {
                            question.text = question.text + " " + buffer;
                            buffer = string.Empty;
                        }
                    }
                } else if (l.StartsWith("b)")) {
                    if (l.Length == 2) {
                        question.b = buffer;
                        buffer = string.Empty;
                    } else {
                        question.b = l.Substring(2).Trim();
                        if (buffer != string.Empty) {
                            question.a = question.a + " " + buffer;
                            buffer = string.Empty;
                        }
                    }
                } else if (l.StartsWith("c)")) {
                    if (l.Length == 2) {
                        question.c = buffer;
                        buffer = string.Empty;
                    } else {
                        question.c = l.Substring(2).Trim();
                        if (buffer != string.Empty) {
                            question.b = question.b + " " + buffer;
                            buffer = string.Empty;
                        }
                    }
                } else {
                    if (buffer == string.Empty) {
                        buffer = l;
                    } else {
                        buffer = buffer + " " + l;
                    }
                }
            }
            // Lines left after the last label continue option c.
            if (buffer != string.Empty) {
                question.c = question.c + " " + buffer;
            }
            questions.Add(question);
        }

        /// <summary>
        /// Marks where a question's continuation lines stop: at another question header, an answer
        /// key, a chapter heading, or a line starting with either of two fixed page-header
        /// prefixes.
        /// </summary>
        private bool IsEndOfQuestion(string line) {
            string questionId;
            if (IsQuestion(line, out questionId)) {
                return true;
            }

            string answer;
            if (IsAnswer(line, out questionId, out answer)) {
                return true;
            }

            if (line.StartsWith("Kapitola")) {
                return true;
            }

            if (line.StartsWith("9. 9. 2015") || line.StartsWith("Věstník dopravy")) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A question header has at least three space-separated tokens, and the first is either
        /// eight digits or six characters starting with "CT"; id holds that first token even when
        /// the result is false.
        /// </summary>
        private bool IsQuestion(string line, out string id) {
            id = string.Empty;
            string[] result = line.Split(' ');
            if (result.Length <= 2) {
                return false;
            }

            id = result[0];
            if (id.Length == 8) {
                bool correctId = true;
                for (int i = 0; i < id.Length; i++) {
                    if (char.IsDigit(id[i]) == false) {
                        correctId = false;
                        break;
                    }
                }

                if (correctId) {
                    return true;
                }
            }

            if (id.Length == 6 && id.StartsWith("CT")) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// An answer line is exactly two tokens: an id in one of the two forms IsQuestion accepts,
        /// then the answer, as in "12345678 b".
        /// </summary>
        private bool IsAnswer(string line, out string id, out string answer) {
            id = string.Empty;
            answer = string.Empty;
            string[] result = line.Split(' ');
            if (result.Length != 2) {
                return false;
            }

            id = result[0];
            if (id.Length == 8) {
                bool correctId = true;
                for (int i = 0; i < id.Length; i++) {
                    if (char.IsDigit(id[i]) == false) {
                        correctId = false;
                        break;
                    }
                }

                if (correctId) {
                    answer = result[1].Trim();
                    return true;
                }
            }

            if (id.Length == 6 && id.StartsWith("CT")) {
                answer = result[1].Trim();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Appends the filename to the desktop folder, adding a separator only when the folder path
        /// does not already end with one.
        /// </summary>
        private string GenerateFilepath(string filename) {
            string filepath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            if (filepath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())) {
                filepath += filename;
            } else {
                filepath += System.IO.Path.DirectorySeparatorChar + filename;
            }

            return filepath;
        }

        /// <summary>
        /// The extension of the name chooses the writer, so "otazky.xml" produces XML; any other
        /// extension would leave output empty and write an empty file.
        /// </summary>
        private void SaveQuestions(List<Question> questions) {
            string filepath = GenerateFilepath("otazky.xml");

            string output = string.Empty;
            if (filepath.EndsWith(".txt")) {
                output = GenerateText(questions);
            } else if (filepath.EndsWith(".xml")) {
                output = GenerateXml(questions);
            } else if (filepath.EndsWith(".csv")) {
                output = GenerateCsv(questions);
            }

            try {
                // FileMode.Create overwrites an existing file; the text is written as UTF-8, and
                // any failure is only logged.
                using (StreamWriter writer = new StreamWriter(File.Open(filepath, System.IO.FileMode.Create), Encoding.UTF8)) {
                    writer.Write(output);
                }
            } catch (System.Exception e) {
                Debug.LogError(e.Message);
            }
        }

        /// <summary>
        /// Writes one row per question with fields separated by tabs: chapter, id, text, the three
        /// options and the upper-cased answer, then a newline. An empty option still gets its tab,
        /// so the columns stay aligned.
        /// </summary>
        private string GenerateCsv(List<Question> questions) {
            string result = string.Empty;
            foreach (Question question in questions) {
                result = result + question.chapter + "\t" + question.id + "\t" + question.text + "\t";
                if (question.a != string.Empty) {
                    result = result + question.a + "\t";
                } else {
                    result = result + "\t";
                }
                if (question.b != string.Empty) {
                    result = result + question.b + "\t";
                } else {
                    result = result + "\t";
                }
                if (question.c != string.Empty) {
                    result = result + question.c + "\t";
                } else {
                    result = result + "\t";
                }
                result = result + question.answer.ToUpper() + "\n";
            }
            return result;
        }

        /// <summary>
        /// Writes one labelled block per question followed by a blank line; empty options are left
        /// out, but the answer line is always written.
        /// </summary>
        private string GenerateText(List<Question> questions) {
            string result = string.Empty;
            foreach (Question question in questions) {
                result = result + "KAPITOLA: " + question.chapter + "\n";
                result = result + "ID: " + question.id + "\n";
                result = result + "OTAZKA: " + question.text + "\n";
                if (question.a != string.Empty) {
                    result = result + "A: " + question.a + "\n";
                }
                if (question.b != string.Empty) {
                    result = result + "B: " + question.b + "\n";
                }
                if (question.c != string.Empty) {
                    result = result + "C: " + question.c + "\n";
                }
                result = result + "ODPOVED: " + question.answer + "\n";
                result = result + "\n";
            }
            return result;
        }

        private string GenerateXml(List<Question> questions) {
            StringBuilder xmlText = new StringBuilder();
            xmlText.AppendLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            xmlText.AppendLine("<Quiz>");
            foreach (Question question in questions) {
                GenerateXmlQuestion(xmlText, question, 4);
            }
            xmlText.AppendLine("</Quiz>");

            return xmlText.ToString();
        }

        private void GenerateXmlQuestion(StringBuilder xmlText, Question question, int leadingSpaces) {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("<Question>");
            // Category is always 0, and Category and Chapter are written as plain values; the text
            // and answers go inside CDATA so that characters such as < and & stay literal.
            GenerateCustomTag(xmlText, "Category", null, "0", leadingSpaces + 4, false);
            GenerateCustomTag(xmlText, "Chapter", null, question.chapter + string.Empty, leadingSpaces + 4, false);
            GenerateCustomTag(xmlText, "Text", null, question.text, leadingSpaces + 4, true);

            Dictionary<string, string> correctAttribute = new Dictionary<string, string>();
            correctAttribute.Add("correct", "true");

            // The answer is lower-cased, so a key of "B" or "b" marks option b with
            // correct="true"; all three options share the one attribute dictionary.
            string chosenAnswer = question.answer.ToLower();

            if (question.a != string.Empty) {
                GenerateCustomTag(xmlText, "Answer", (chosenAnswer == "a") ? correctAttribute : null, question.a, leadingSpaces + 4, true);
            }
            if (question.b != string.Empty) {
                GenerateCustomTag(xmlText, "Answer", (chosenAnswer == "b") ? correctAttribute : null, question.b, leadingSpaces + 4, true);
            }
            if (question.c != string.Empty) {
                GenerateCustomTag(xmlText, "Answer", (chosenAnswer == "c") ? correctAttribute : null, question.c, leadingSpaces + 4, true);
            }
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.AppendLine("</Question>");
        }

        /// <summary>
        /// Writes one element on its own line: indentation, the opening tag with any attributes,
        /// the value (wrapped in CDATA if requested) and the closing tag; attribute values are
        /// written exactly as given.
        /// </summary>
        private void GenerateCustomTag(StringBuilder xmlText, string tag, Dictionary<string, string> attributes, string value, int leadingSpaces, bool useCData) {
            GenerateSpaces(xmlText, leadingSpaces);
            xmlText.Append("<");
            xmlText.Append(tag);
            if (attributes != null && attributes.Count > 0) {
                foreach (KeyValuePair<string, string> attribute in attributes) {
                    xmlText.Append(" ");
                    xmlText.Append(attribute.Key);
                    xmlText.Append("=\"");
                    xmlText.Append(attribute.Value);
                    xmlText.Append("\"");
                }
            }
            xmlText.Append(">");
            if (useCData) {
                xmlText.Append("<![CDATA[");
            }
            xmlText.Append(value);
            if (useCData) {
                xmlText.Append("]]>");
            }
            xmlText.Append("</");
            xmlText.Append(tag);
            xmlText.AppendLine(">");
        }

        private void GenerateSpaces(StringBuilder xmlText, int spacesCount) {
            for (int i = 0; i < spacesCount; i++) {
                xmlText.Append(' ');
            }
        }
    }
}

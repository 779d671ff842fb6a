/*
 * Two input validators for TextMeshPro fields, each called once per typed character with the
 * current text and caret passed by reference. A returned zero rejects the character; otherwise the
 * validator has already written the change into text and pos itself. One accepts digits and
 * inserts them at the caret. The other accepts digits and builds a "(555) 123-4567" style phone
 * number by appending, adding the bracket, space and hyphen as it goes.
 */
using UnityEngine;


namespace TMPro
{
    [System.Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        /// <summary>
        /// A digit is inserted at the caret and the caret moves past it. A zero char rejects everything else.
        /// </summary>
        public override char Validate(ref string text, ref int pos, char ch)
        {
            // Only the ASCII range '0' to '9' passes, so digits from other scripts are rejected.
            if (ch >= '0' && ch <= '9')
            {
                // Insert needs pos between 0 and text.Length; for example "12" with pos 1 and '5'
                // gives "152" and pos 2.
                text = text.Insert(pos, ch.ToString());
                pos += 1;
                return ch;
            }

            return (char) 0;
        }
    }

    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            if (ch < '0' || ch > '9')
            {
                return (char) 0;
            }

            // The digit is always appended at the end, never at the caret. Only the case equal to
            // the current length edits text, but every pass sets pos, so the caret ends where the
            // last pass (i == length) puts it and the incoming pos is never read.
            var length = text.Length;

            // Typing 5551234567 into an empty field: lengths 0, 2 and 3 give "(5", "(55" and
            // "(555) "; lengths 6 and 7 give "(555) 1" and "(555) 12"; length 8 adds "3-"; lengths
            // 10 to 13 add "4567", ending at "(555) 123-4567" with pos 14.
            for (var i = 0; i < length + 1; i++)
            {
                switch (i)
                {
                    case 0:
                    {
                        if (i == length)
                        {
                            text = "(" + ch;
                        }

                        pos = 2;
                        break;
                    }
                    // Cases 1, 4, 5 and 9 are skipped when typing from empty; they handle text
                    // whose length lands there, e.g. length 4 "(555" gets ") " before the digit.
                    case 1:
                    {
                        if (i == length)
                        {
                            text = text + ch;
                        }

                        pos = 2;
                        break;
                    }
                    case 2:
                    {
                        if (i == length)
                        {
                            text = text + ch;
                        }

                        pos = 3;
                        break;
                    }
                    case 3:
                    {
                        if (i == length)
                        {
                            text = text + ch + ") ";
                        }

                        pos = 6;
                        break;
                    }
                    case 4:
                    {
                        if (i == length)
                        {
                            text = text + ") " + ch;
                        }

                        pos = 7;
                        break;
                    }
                    case 5:
                    {
                        if (i == length)
                        {
                            text = text + " " + ch;
                        }

                        pos = 7;
                        break;
                    }
                    case 6:
                    {
                        if (i == length)
                        {
                            text = text + ch;
                        }

                        pos = 7;
                        break;
                    }
                    case 7:
                    {
                        if (i == length)
                        {
                            text = text + ch;
                        }

                        pos = 8;
                        break;
                    }
                    case 8:
                    {
                        if (i == length)
                        {
                            text = text + ch + "-";
                        }

                        pos = 10;
                        break;
                    }
                    case 9:
                    {
                        if (i == length)
                        {
                            text = text + "-" + ch;
                        }

                        pos = 11;
                        break;
                    }
                    case 10:
                    {
                        if (i == length)
                        {
                            text = text + ch;
                        }

                        pos = 11;
                        break;
                    }
                    case 11:
                    {
                        if (i == length)
                        {
                            text = text + ch;
                        }

                        pos = 12;
                        break;
                    }
                    case 12:
                    {
                        if (i == length)
                        {
                            text = text + ch;
                        }

                        pos = 13;
                        break;
                    }
                    case 13:
                    {
                        if (i == length)
                        {
                            text = text + ch;
                        }

                        pos = 14;
                        break;
                    }
                }
            }

            // With 14 or more characters no case matches the length, so text is unchanged and pos
            // ends at 14, yet the digit is still returned.
            return ch;
        }
    }
}

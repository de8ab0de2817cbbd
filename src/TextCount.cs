/*
 * Splits one string across three Text components in order. A TextGenerator measures how many
 * characters each component's rectangle can show for the whole string. The string is then cut into
 * consecutive pieces of those lengths, and any text after the third piece is not shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public static class TextCount
    {
        public static void SetTextWithEllipsis(Text textComponent1, Text textComponent2, Text textComponent3, string value)
        {
            // 创建一个TextGenerator对象
            TextGenerator generator = new TextGenerator();

            // 获取Text组件的RectTransform
            var rectTransform1 = textComponent1.GetComponent<RectTransform>();
            var rectTransform2 = textComponent2.GetComponent<RectTransform>();
            var rectTransform3 = textComponent3.GetComponent<RectTransform>();

            // 获取Text组件的显示区域
            var setting1 = textComponent1.GetGenerationSettings(rectTransform1.rect.size);
            var setting2 = textComponent2.GetGenerationSettings(rectTransform2.rect.size);
            var setting3 = textComponent3.GetGenerationSettings(rectTransform3.rect.size);

            // 使用TextGenerator获取完整文本的字符数量
            generator.Populate(value, setting1);
            // Each count is the visible character count plus one, and each of the three is
            // measured on the full string with that component's own settings.
            int charCount1 = generator.characterCountVisible + 1;

            generator.Populate(value, setting2);
            int charCount2 = generator.characterCountVisible + 1;

            generator.Populate(value, setting3);
            int charCount3 = generator.characterCountVisible + 1;
            // 截取适应显示区域的文本
            string subText1 = "";
            string subText2 = "";
            string subText3 = "";

            // Traced with a length of 50 and counts of 20, 20 and 20: piece 1 takes 0–19 and piece
            // 2 takes 20–39. Since 50 is not above 60, piece 3 takes the remaining 10. If the
            // string fits the first count, the whole string goes to the first component and the
            // others are emptied.
            if (value.Length > charCount1)
            {
                subText1 = value.Substring(0, charCount1);
                if (value.Length > charCount1 + charCount2)
                {
                    subText2 = value.Substring(charCount1, charCount2);
                    if (value.Length > charCount1 + charCount2 + charCount3)
                    {
                        subText3 = value.Substring(charCount1 + charCount2, charCount3);
                    }
                    else
                    {
                        subText3 = value.Substring(charCount1 + charCount2, value.Length - (charCount1 + charCount2));
                    }
                }  
                else
                {
                    subText2 = value.Substring(charCount1, value.Length - charCount1);
                }
            }
                
            else
            {
                subText1 = value;
            }
            // 设置Text文本为截取后的结果
            textComponent1.text = subText1;
            textComponent2.text = subText2;
            textComponent3.text = subText3;
        }

    }
}

/*
 * Fills placeholders in drama text: on awake it registers a getter for "<user_name>" with a regex
 * helper, and ProcessDrama runs raw text through that helper.
 */
using Qarth;

namespace SydaTia.Game
{
    public class PoltProcessModule : AbstractModule
    {
        private RegexHelper m_RegexHelper = new RegexHelper();

        public string ProcessDrama(string rawValue)
        {
            return m_RegexHelper.ProcessString(rawValue);
        }

        protected override void OnComAwake()
        {
            m_RegexHelper.RegisterKeyProcess("<user_name>", UserNameGetter);
        }

        private string UserNameGetter()
        {
            return "PlayerOne";
        }
    }
}

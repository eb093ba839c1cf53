using System.Xml.Serialization;

namespace SurveyToGo.Dimensions.Script
{
}

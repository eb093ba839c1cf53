using System;
using System.Drawing;
using System.Net20;

namespace SurveyToGo.Logic
{
    #region Public interfaces
    public interface ICustomRenderPackage
    {
        /// <summary>
        /// Only OrgID, Name, Info, Thumbnail and Data are settable; QuestionType, Publisher and ID
        /// are fixed once created.
        /// </summary>
        Guid OrgID { get; set;}
        eQuestionType QuestionType { get; }
        string Publisher { get; }
        string Name { get; set;}
        int ID { get; }
        ICustomRenderPackageInfo Info { get; set;}
        Image Thumbnail { get; set;}
        Byte[] Data { get; set;}
    }
	///<summary>
	/// supports loading its data from xml source in the defined structure FileFormat (see also SaveToXElement).
	/// data can either contained within the element, or referred to by the "FileName" attribute
	///</summary>
	///<example>
	///  <CustomRenderPackage Publisher="PublisherName" Version="v1.1.0" FileName="c:\temp\star.srp" Name="STAR">
	///  or 
	///  <CustomRenderPackageInfo EntryFunction="RenderStar">
	///    <Title>Sttttar</Title>
	///	   <Description>This is star desc</Description>
	///   </CustomRenderPackageInfo>
	///</example>
	/// Standard tags that must be supported by any render package loading are:
    ///  EntryFucntion, Title, Description, and Parameters, plus all properties of your quesiton packge, in the form of
	///      <param type="STRING" name="sProp1">s</param> note that type must be a valid package type (see help)
    /// Defaults is supported through the DefaultParams property below
    public interface ICustomRenderPackageInfo
    {
        /// <summary>
        /// Each parameter's Type must be a valid package parameter type.
        /// </summary>
        ICustomRenderPackageParameter[] Parameters { get; }
        string EntryFunction { get; }
        string Title { get; }
        string Description { get;}
        /// <summary>
        /// Pairs of parameter name and default value, used when a question leaves a parameter
        /// unset.
        /// </summary>
        Tuple20<string, object>[] DefaultParams { get; }
    }

    public interface ICustomRenderPackageParameter
    {
        string Name { get; }
        string Description { get;}
        eCustomRenderPackageParamType Type { get;}
        object DefaultValue { get;}
    }
    #endregion
}

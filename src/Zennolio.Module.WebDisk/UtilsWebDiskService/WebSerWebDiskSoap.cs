namespace Zennolio.Module.WebDisk.UtilsWebDiskService {
    using System;
    using Zennolio.Common.Model;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://pan.zennolio.com/", ConfigurationName="UtilsWebDiskService.WebSerWebDiskSoap")]
    public interface WebSerWebDiskSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/CreateWebFolder", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void CreateWebFolder(string userName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/GetWebDiskUser", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        HQ_WebDiskUser GetWebDiskUser(string userName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/CreateFolder", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        HQ_WebDiskFile CreateFolder(string userName, string FolderName, string parentID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/CreateFile", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        HQ_WebDiskFile CreateFile(HQ_WebDiskFile file);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/GetAllFile", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataTable GetAllFile(out int reCount, PageInfo pageInfo, string path, string userName, string FileType, string FileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/GetAllFolder", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataTable GetAllFolder(out int reCount, PageInfo pageInfo, string path, string userName, string MoveID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/GetFile", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        HQ_WebDiskFile GetFile(string ID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/RemoveFile", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void RemoveFile(string ID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/Move", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        int Move(string ID, string ParentID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/Rename", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        int Rename(string ID, string Name);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/IsCollection", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        int IsCollection(string ID, [System.ServiceModel.MessageParameterAttribute(Name="isCollection")] string isCollection1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/GetFDFSByte", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetFDFSByteResponse GetFDFSByte(GetFDFSByteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/FindBlackBoardFatherFileName", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string FindBlackBoardFatherFileName(string UserName, string FileName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/FindParentBlackBoard", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataTable FindParentBlackBoard(string UserName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/FindSonBlackBoard", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataTable FindSonBlackBoard(string UserName, string FileTime, string KeyWord);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/CS_RemoveFile", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        int CS_RemoveFile(string id);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/CreateType", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        HQ_WebDiskType CreateType(HQ_WebDiskType type);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/UpdateType", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        HQ_WebDiskType UpdateType(HQ_WebDiskType type);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/RemoveType", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        void RemoveType(string ID);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/getFileType", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Data.DataTable getFileType();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://pan.zennolio.com/getFolderPath", ReplyAction="*")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(HQ_WebDiskGrade))]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string getFolderPath(string ParentID, string StrPath);
    }
}

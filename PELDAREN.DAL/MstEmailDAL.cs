/*
 * Builds HTML notification emails and hands each one to ServiceInterface.SendEmail2. Every send
 * method joins the same parts in order: a header table with a logo taken from an image root and a
 * fixed agency banner, then a body table whose text values pass through WebUtility.HtmlEncode,
 * then the footer from FooterContact. Most methods take the sender, recipient and image root from
 * an MstEmailViewModel. The two exam-announcement methods read these from app settings instead. No
 * state is shared between calls, so the methods can be called in any order.
 */
using PELDAREN.Models;
using PELDAREN.Services;
using PELDAREN.ViewModels;
using System;
using System.Configuration;
using System.Net;

namespace PELDAREN.DAL
{
    #region ** 55. Email Send Notification
    /// <summary>
    /// Holds only static methods and no fields. The only call between them is each sender appending
    /// FooterContact.
    /// </summary>
    public class MstEmailDAL
    {
        /// <summary>
        /// Emails the account holder in model.MstUser that an approval has been recommended.
        /// model.Applicant, model.MstUser and model.TrxLicense are all dereferenced, so any of them
        /// being null throws NullReferenceException before anything is sent.
        /// </summary>
        public static void DeliveredEmailRPTKAApproval(MstEmailViewModel model)
        {
            string body = @"<table width='100%' cellpadding='0' cellspacing='0'>
                <tr style='background-color:#3366FF'>
    	            <td rowspan='2' width='20%' align='center'><img src='" + model.ImagePath + @"/images/logo2.png' class='display-image' style='width:100px; padding: 10px;'></td>
	            </tr>
                <tr style='background-color:#3366FF; color:#FFFFFF;'>
    	            <td style='text-align:center; text-transform:uppercase; font-weight:bolder; word-spacing:5px;'>
        	            BADAN CONTOH NASIONAL<br/><br>DEPUTI CONTOH<br/><br>BIRO CONTOH<br/><br>PERIZINAN LISENSI ONLINE
		            </td>
	            </tr>
                <tr>
    	            <td>&nbsp;</td>
    	            <td>&nbsp;</td>
	            </tr>
                <tr>
    	            <td colspan='2'>
                        <table cellpadding='5' cellspacing='0'>
                            <tr>
                	            <td><b>NAME</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + WebUtility.HtmlEncode(model.Applicant.full_name) + @"</b></td>
                            </tr>
                            <tr>
                	            <td><b>LICENSE NAME</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + WebUtility.HtmlEncode(model.CertificateName) + @"</b></td>
                            </tr>
                            <tr>
                	            <td><b>ORGANIZATION NAME</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + WebUtility.HtmlEncode(model.MstUser.org_name) + @"</b></td>
                            </tr>
                            <tr>
                	            <td colspan='3'>&nbsp;</td>
                            </tr>
                        </table>
                    </td>
	            </tr>
                <tr>
    	            <td colspan='2'>
        	            <h2>REGISTRATION NUMBER : " + WebUtility.HtmlEncode(model.TrxLicense.reg_no) + @"</h2>
                    </td>
	            </tr>
                <tr>
    	            <td colspan='2'>
                        <table width='100%' cellpadding='5' cellspacing='0'>
                            <tr>
                	            <td>
                    	            <p align='justify'>
                                        Pemberitahuan rekomendasi penggunaan tenaga kerja asing dengan nomor nota dinas " + WebUtility.HtmlEncode(model.TrxLicense.license_no) + @" telah selesai direkomendasi oleh PELDAREN silahkan untuk mengambil di kantor contoh
                                    </p>
                	            </td>
                            </tr>
                        </table>
                    </td>
	            </tr>
            </table>";
            // The footer is concatenated after the closing outer table, so it renders below the
            // notification as a separate block.
            body += PELDAREN.DAL.MstEmailDAL.FooterContact();
            // The recipient is the account holder's email address, not the applicant's. The third
            // argument is passed as an empty string, and the subject is fixed.
            ServiceInterface.SendEmail2(model.SenderEmail, model.MstUser.email_address, "", "RPTKA Approval", body);
        }


        /// <summary>
        /// Emails the account holder that the license or certificate document is ready to collect.
        /// It uses the same header and details block as the approval email, plus a bilingual pickup
        /// instruction and a PDF link. It has the same non-null requirements on Applicant, MstUser
        /// and TrxLicense.
        /// </summary>
        public static void DeliveredEmailToUser(MstEmailViewModel model)
        {
            // model.PdfPath goes into the href attribute unencoded, like ImagePath, so it must
            // already be a usable URL. Only the text fields are encoded.
            string body = @"<table width='100%' cellpadding='0' cellspacing='0'>
                <tr style='background-color:#3366FF'>
    	            <td rowspan='2' width='20%' align='center'><img src='" + model.ImagePath + @"/images/logo2.png' class='display-image' style='width:100px; padding: 10px;'></td>
	            </tr>
                <tr style='background-color:#3366FF; color:#FFFFFF;'>
    	            <td style='text-align:center; text-transform:uppercase; font-weight:bolder; word-spacing:5px;'>
        	            BADAN CONTOH NASIONAL<br/><br>DEPUTI CONTOH<br/><br>BIRO CONTOH<br/><br>PERIZINAN LISENSI ONLINE
		            </td>
	            </tr>
                <tr>
    	            <td>&nbsp;</td>
    	            <td>&nbsp;</td>
	            </tr>
                <tr>
    	            <td colspan='2'>
                        <table cellpadding='5' cellspacing='0'>
                            <tr>
                	            <td><b>NAME</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + WebUtility.HtmlEncode(model.Applicant.full_name) + @"</b></td>
                            </tr>
                            <tr>
                	            <td><b>LICENSE NAME</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + WebUtility.HtmlEncode(model.CertificateName) + @"</b></td>
                            </tr>
                            <tr>
                	            <td><b>ORGANIZATION NAME</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + WebUtility.HtmlEncode(model.MstUser.org_name) + @"</b></td>
                            </tr>
                            <tr>
                	            <td colspan='3'>&nbsp;</td>
                            </tr>
                        </table>
                    </td>
	            </tr>
                <tr>
    	            <td colspan='2'>
        	            <h2>REGISTRATION NUMBER : " + WebUtility.HtmlEncode(model.TrxLicense.reg_no) + @"</h2>
                    </td>
	            </tr>
                <tr>
    	            <td colspan='2'>
                        <table width='100%' cellpadding='5' cellspacing='0'>
                            <tr>
                	            <td>
                    	            <p align='justify'>
                                        Silahkan Ambil Dokumen Lisensi / Sertifikat di Biro Contoh, Deputi Contoh, Badan Contoh Nasional, Lantai 22 ,Dengan Membawa Dan Menyerahkan Berkas Kode Pengiriman 
                                    </p>
                	            </td>
                            </tr>
                            <tr>
                	            <td>
                    	            <p align='justify'>
                                        Please Take a Document License / Certificate In The Sample Bureau , The Sample Deputy , The National Sample Agency , Floor 22 , With Carrying And Submit The File Delivery Code
                                    </p>
                	            </td>
						            </tr>
                        </table>
                    </td>
	            </tr>
                <tr>
    	            <td colspan='2'>
        	            <h4><a href='" + model.PdfPath + @"' target='_blank' style='color:darkred'>Print PDF</a></h4>
                    </td>
	            </tr>
            </table>";
            // As in the other senders, the footer is appended last, after the outer table.
            body += PELDAREN.DAL.MstEmailDAL.FooterContact();
            // Uses the subject "Delivered Certificate". Sender and recipient come from the model
            // exactly as in the approval email.
            ServiceInterface.SendEmail2(model.SenderEmail, model.MstUser.email_address, "", "Delivered Certificate", body);
        }

        /// <summary>
        /// Sends written-test details to the account holder. Exam date, place and number come in as
        /// plain strings, and MstStaff supplies the contact phone and email shown as PIC. The logo
        /// path here is built with "/Images/" (capital I), unlike the two delivered-document
        /// methods, which use "/images/".
        /// </summary>
        public static void TellToUser(MstEmailViewModel model, MstUserViewModel MstStaff, string date_exam, string place_exam, string exam_number)
        {
            // These parameters are reassigned to their encoded form, so they must not be encoded
            // again further down or entities such as &amp; would show literally.
            date_exam = WebUtility.HtmlEncode(date_exam);
            place_exam = WebUtility.HtmlEncode(place_exam);
            exam_number = WebUtility.HtmlEncode(exam_number);
            // The exam fields are inserted as already-encoded strings. The applicant, certificate
            // and staff values are encoded inline. model.Applicant and MstStaff must both be
            // non-null.
            string body = @"<table width='100%' cellpadding='0' cellspacing='0'>
                <tr style='background-color:#3366FF'>
    	            <td rowspan='2' width='20%' align='center'><img src='" + model.ImagePath + @"/Images/logo2.png' class='display-image' style='width:100px; padding: 10px;'></td>
	            </tr>
                <tr style='background-color:#3366FF; color:#FFFFFF;'>
    	            <td style='text-align:center; text-transform:uppercase; font-weight:bolder; word-spacing:5px;'>
        	            BADAN CONTOH NASIONAL<br/><br>DEPUTI CONTOH<br/><br>BIRO CONTOH<br/><br>PERIZINAN LISENSI ONLINE
		            </td>
	            </tr>
                <tr>
    	            <td>&nbsp;</td>
    	            <td>&nbsp;</td>
	            </tr>
                <tr>
    	            <td colspan='2'><b>(Written Test) License Application for Applicant</b></td>
	            </tr>
                <tr>
    	            <td colspan='2'>
                        <table cellpadding='5' cellspacing='0'>
                            <tr>
                	            <td><b>NAME</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + WebUtility.HtmlEncode(model.Applicant.full_name) + @"</b></td>
                            </tr>
                            <tr>
                	            <td><b>POSITION</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + WebUtility.HtmlEncode(model.Applicant.job_name) + @"</b></td>
                            </tr>
                            <tr>
                	            <td><b>LICENSE APPLICATION</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + WebUtility.HtmlEncode(model.CertificateName) + @"</b></td>
                            </tr>
                            <tr>
                	            <td><b>EXAM DATE</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + date_exam + @"</b></td>                                         
                            </tr>
                            <tr>
                	            <td><b>EXAM PLACE</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + place_exam + @"</b></td>
                            </tr>
                            <tr>
                	            <td><b>EXAM NUMBER</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + exam_number + @"</b></td>
                            </tr>
                            <tr>
                	            <td><b>PIC PHONE</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + WebUtility.HtmlEncode(MstStaff.phone_no) + @"</b></td>
                            </tr>
                            <tr>
                	            <td><b>PIC EMAIL</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + WebUtility.HtmlEncode(MstStaff.email_address) + @"</b></td>
                            </tr>
                            <tr>
                	            <td colspan='3'>&nbsp;</td>
                            </tr>
                        </table>
                    </td>
	            </tr>
                <tr>
    	            <td colspan='2'>
        	            <p>Please use this test for your job<br/><br/>Thank You<br/></p>
                    </td>
	            </tr>
            </table>";
            // The footer is added after the outer table.
            body += PELDAREN.DAL.MstEmailDAL.FooterContact();
            // The subject "Tell to User" is the same one TellToUserBCE uses, so the two emails
            // differ only in body content.
            ServiceInterface.SendEmail2(model.SenderEmail, model.MstUser.email_address, "", "Tell to User", body);
        }


        /// <summary>
        /// A variant of TellToUser that adds an exam attendance number. It lists exam number and
        /// attendance number before date and place, and otherwise keeps the same layout, recipient
        /// and subject.
        /// </summary>
        public static void TellToUserBCE(MstEmailViewModel model, MstUserViewModel MstStaff, string date_exam, string place_exam, string exam_number, string exam_attandance_number)
        {
            // All four exam parameters are overwritten with their encoded form. As in TellToUser,
            // encoding them again below would make entities such as &amp; show as text.
            date_exam = WebUtility.HtmlEncode(date_exam);
            place_exam = WebUtility.HtmlEncode(place_exam);
            exam_number = WebUtility.HtmlEncode(exam_number);
            exam_attandance_number = WebUtility.HtmlEncode(exam_attandance_number);
            // exam_number and exam_attandance_number appear here already encoded. Applicant and
            // staff values are encoded inline.
            string body = @"<table width='100%' cellpadding='0' cellspacing='0'>
                <tr style='background-color:#3366FF'>
    	            <td rowspan='2' width='20%' align='center'><img src='" + model.ImagePath + @"/Images/logo2.png' class='display-image' style='width:100px; padding: 10px;'></td>
	            </tr>
                <tr style='background-color:#3366FF; color:#FFFFFF;'>
    	            <td style='text-align:center; text-transform:uppercase; font-weight:bolder; word-spacing:5px;'>
        	            BADAN CONTOH NASIONAL<br/><br>DEPUTI CONTOH<br/><br>BIRO CONTOH<br/><br>PERIZINAN LISENSI ONLINE
		            </td>
	            </tr>
                <tr>
    	            <td>&nbsp;</td>
    	            <td>&nbsp;</td>
	            </tr>
                <tr>
    	            <td colspan='2'><b>(Written Test) License Application for Applicant</b></td>
	            </tr>
                <tr>
    	            <td colspan='2'>
                        <table cellpadding='5' cellspacing='0'>
                            <tr>
                	            <td><b>NAME</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + WebUtility.HtmlEncode(model.Applicant.full_name) + @"</b></td>
                            </tr>
                            <tr>
                	            <td><b>POSITION</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + WebUtility.HtmlEncode(model.Applicant.job_name) + @"</b></td>
                            </tr>
                            <tr>
                	            <td><b>LICENSE APPLICATION</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + WebUtility.HtmlEncode(model.CertificateName) + @"</b></td>
                            </tr>
                             <tr>
                	            <td><b>EXAM NUMBER</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + exam_number + @"</b></td>                                         
                            </tr>
                             <tr>
                	            <td><b>EXAM ATTENDANCE NUMBER</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + exam_attandance_number + @"</b></td>                                         
                            </tr>
                            <tr>
                	            <td><b>EXAM DATE</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + date_exam + @"</b></td>                                         
                            </tr>
                            <tr>
                	            <td><b>EXAM PLACE</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + place_exam + @"</b></td>
                            </tr>
                            <tr>
                	            <td><b>PIC PHONE</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + WebUtility.HtmlEncode(MstStaff.phone_no) + @"</b></td>
                            </tr>
                            <tr>
                	            <td><b>PIC EMAIL</b></td>
                                <td style='width:25px; text-align:center'><b>:</b></td>
                                <td><b>" + WebUtility.HtmlEncode(MstStaff.email_address) + @"</b></td>
                            </tr>
                            <tr>
                	            <td colspan='3'>&nbsp;</td>
                            </tr>
                        </table>
                    </td>
	            </tr>
                <tr>
    	            <td colspan='2'>
        	            <p>Please use this test for your job<br/><br/>Thank You<br/></p>
                    </td>
	            </tr>
            </table>";
            // The footer is appended after the outer table, as in every other sender.
            body += PELDAREN.DAL.MstEmailDAL.FooterContact();
            ServiceInterface.SendEmail2(model.SenderEmail, model.MstUser.email_address, "", "Tell to User", body);
        }

        /// <summary>
        /// Tells the account holder that the application was sent back for revision. It lists each
        /// unsatisfied document with its remark and shows which revise notification this is.
        /// model.MstDocUploadViewModel is enumerated, so a null list throws before any email is
        /// built.
        /// </summary>
        public static void RevisedEmailToUser(MstEmailViewModel model)
        {
            // The count is fetched before the body is built because it is printed in the closing
            // Notes row. For example, a value of 2 prints "revise number 2".
            int i = MstWfActifityDAL.GetCountReviseLicenseForEmail(model.TrxLicense.id_trx_license);
            string reasonResult = String.Empty;
            // Only items whose is_satisfied equals false contribute. Any other value adds nothing,
            // including null if the property is nullable. With no such items, reasonResult stays
            // empty and the reason row renders blank.
            foreach (MstDocUploadViewModel item in model.MstDocUploadViewModel)
            {
                if(item.is_satisfied == false)
                {
                    // Each unsatisfied document appends its own one-row table with the encoded
                    // label and remark. For example, two rejected documents give two consecutive
                    // small tables in the reason cell. The fragment is inserted raw below, so
                    // encoding must happen here.
                    reasonResult += "<table><tr><td width:15%>" + WebUtility.HtmlEncode(item.label_name) + "</td><td>:</td><td>" + WebUtility.HtmlEncode(item.doc_remark) + "</td></tr></table> ";
                }
            }
            // The greeting uses model.MstUser.fullname and org_name rather than the applicant's
            // name. UrlPath goes into the login link's href unencoded.
            string body = @"<table width='100%' cellpadding='0' cellspacing='0'>
                <tr style='background-color:#3366FF'>
    	            <td rowspan='2' width='20%' align='center'><img src='" + model.ImagePath + @"/images/logo2.png' class='display-image' style='width:100px; padding: 10px;'></td>
	            </tr>
                <tr style='background-color:#3366FF; color:#FFFFFF;'>
    	            <td style='text-align:center; text-transform:uppercase; font-weight:bolder; word-spacing:5px;'>
        	            BADAN CONTOH NASIONAL<br/><br>DEPUTI CONTOH<br/><br>BIRO CONTOH<br/><br>PERIZINAN LISENSI ONLINE
		            </td>
	            </tr>
                <tr>
    	            <td>&nbsp;</td>
    	            <td>&nbsp;</td>
	            </tr>
                <tr>
                    <td colspan='4'>Dear,</td>
                </tr>
                <tr>
                    <td colspan='4'>" + WebUtility.HtmlEncode(model.MstUser.fullname) + @"</td>
                </tr>
                <tr>
                    <td colspan='4'>" + WebUtility.HtmlEncode(model.MstUser.org_name) + @"</td>
                </tr>
                <tr>
                    <td colspan='4'>&nbsp;</td>
                </tr>
                <tr>
                    <td colspan='4'>&nbsp;</td>
                </tr>
                <tr>
                    <td colspan='4'>&nbsp;</td>
                </tr>
                <tr>
                    <td colspan='4'>&nbsp;</td>
                </tr>
                <tr>
                    <td colspan='4'>&nbsp;</td>
                </tr>
                <tr>
                    <td colspan='4'>&nbsp;</td>
                </tr>
                <tr>
                    <td colspan='4'>Sorry...! Your " + WebUtility.HtmlEncode(model.CertificateName) + @" Application has been revise with following reason :</td>
                </tr>
                <tr>
                    <td colspan='4'>" + reasonResult + @"</td>
                </tr>
                <tr>
                    <td colspan='4'>Please complete your application data on reason at above, login with link <a href='" + model.UrlPath + @"'>here</a> to continue</td>
                </tr>
                <tr>
                    <td colspan='4'>&nbsp;</td>
                </tr>
                <tr>
                    <td colspan='4'>Notes : this is a notification revise number " + i.ToString() + @"</td>
                </tr>
                <tr>
                    <td colspan='4'>&nbsp;</td>
                </tr>
                <tr>
                    <td colspan='4'>Sincerely Yours</td>
                </tr></table>
                ";
            // The footer follows the closing table, separated by the line breaks FooterContact
            // starts with.
            body += PELDAREN.DAL.MstEmailDAL.FooterContact();
            // Uses the subject "Revise Certificate" and the account holder's email address as
            // recipient.
            ServiceInterface.SendEmail2(model.SenderEmail, model.MstUser.email_address, "", "Revise Certificate", body);
        }

        /// <summary>
        /// Announces exam results to one address with a link to the results PDF. Unlike the
        /// model-based senders, it reads the image root and sender address from app settings on
        /// every call.
        /// </summary>
        public static void PrintExamToInspector(string EmailUserInspector, string UrlPath)
        {
            // Path And Email Sender
            string ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            string SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();

            // The body carries no personal data, only fixed text and the raw UrlPath in the link.
            // Any escaping of the URL is left to the caller.
            string body = @"<table width='100%' cellpadding='0' cellspacing='0'>
                <tr style='background-color:#3366FF'>
    	            <td rowspan='2' width='20%' align='center'><img src='" + ImagePath + @"/Images/logo2.png' class='display-image' style='width:100px; padding: 10px;'></td>
	            </tr>
                <tr style='background-color:#3366FF; color:#FFFFFF;'>
    	            <td style='text-align:center; text-transform:uppercase; font-weight:bolder; word-spacing:5px;'>
        	            BADAN CONTOH NASIONAL<br/><br>DEPUTI CONTOH<br/><br>BIRO CONTOH<br/><br>PERIZINAN LISENSI ONLINE
		            </td>
	            </tr>
                <tr>
    	            <td>&nbsp;</td>
    	            <td>&nbsp;</td>
	            </tr>
                <tr>
    	            <td coslpan:'4'>Announcement of exam results which have been implemented. </td>
	            </tr>
                <tr>
    	            <td coslpan:'4'>Please click on this link <a href='" + UrlPath + @"'>Print PDF</a> to see the draft exam results</td>
	            </tr>
                </table>";
            // The shared footer is appended as in the other senders.
            body += PELDAREN.DAL.MstEmailDAL.FooterContact();
            // EmailUserInspector is used directly as the recipient, and the subject is "Exam
            // Announcement".
            ServiceInterface.SendEmail2(SenderEmail, EmailUserInspector, "", "Exam Announcement", body);
        }

        /// <summary>
        /// Same flow as PrintExamToInspector: it reads ImagePath and SenderEmail from app settings,
        /// shows fixed text and a raw UrlPath link, and differs only in wording and recipient.
        /// </summary>
        public static void PrintExamToOrganisasi(string EmailUserOrg, string UrlPath)
        {
            // Path And Email Sender
            string ImagePath = ConfigurationManager.AppSettings["ImagePath"].ToString();
            string SenderEmail = ConfigurationManager.AppSettings["SenderEmail"].ToString();

            // The only dynamic parts are ImagePath and UrlPath, both inserted without encoding.
            string body = @"<table width='100%' cellpadding='0' cellspacing='0'>
                <tr style='background-color:#3366FF'>
    	            <td rowspan='2' width='20%' align='center'><img src='" + ImagePath + @"/Images/logo2.png' class='display-image' style='width:100px; padding: 10px;'></td>
	            </tr>
                <tr style='background-color:#3366FF; color:#FFFFFF;'>
    	            <td style='text-align:center; text-transform:uppercase; font-weight:bolder; word-spacing:5px;'>
        	            BADAN CONTOH NASIONAL<br/><br>DEPUTI CONTOH<br/><br>BIRO CONTOH<br/><br>PERIZINAN LISENSI ONLINE
		            </td>
	            </tr>
                <tr>
    	            <td>&nbsp;</td>
    	            <td>&nbsp;</td>
	            </tr>
                <tr>
    	            <td coslpan:'4'>Announcement of results of examinations that have been printed . </td>
	            </tr>
                <tr>
    	            <td coslpan:'4'>Please click this link <a href='" + UrlPath + @"'>Print PDF</a> to see exam result draft</td>
	            </tr>
                </table>";
            // The footer is appended after the announcement table.
            body += PELDAREN.DAL.MstEmailDAL.FooterContact();
            // Shares the subject "Exam Announcement" with the inspector email, so recipients tell
            // the two apart only by body text.
            ServiceInterface.SendEmail2(SenderEmail, EmailUserOrg, "", "Exam Announcement", body);
        }

        /// <summary>
        /// Returns the fixed contact footer that every send method in this class appends to its
        /// body. Editing it changes all outgoing notifications at once.
        /// </summary>
        public static string FooterContact()
        {
            // The leading line breaks separate the footer from the preceding table. The
            // three-column layout keeps the labels, colons and values aligned.
            string body = @"<br /><br />
                <table width='100%' border='0' cellspacing='0' cellpadding='0'>
                <tr>
                    <td colspan='3'><h4>Note:</h4></td>
                </tr>
                <tr>
                    <td colspan='3'>For any further information, please contact National Sample Agency Contact Center.</td>
                </tr>
                <tr>
                    <td width='75px'>Telp</td>
                    <td width='25px'>:</td>
                    <td>(000)-555-0100</td>
                </tr>
                <tr>
                    <td width='75px'>Email</td>
                    <td width='25px'>:</td>
                    <td>info@contact-center.example</td>
                </tr>
                </table>";
            // The same constant string comes back on every call. No input affects it.
            return body;

        }

        #endregion

    }
}

/*
 * Saves a list of strings as one file under the app's persistent data folder and reads it back.
 * writeFile joins the entries with apostrophes, encodes them as UTF-16, masks each byte and writes
 * them; readFile undoes these steps in reverse order. Every path is the cached basePass plus a
 * folder and a file name chosen by LocalSaveType.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SaveData{
	/// <summary>
	/// On write each byte is XORed with this key and then inverted; on read it is inverted first
	/// and then XORed, which restores it.
	/// </summary>
	const byte SAVE_KEY = 253;

	/// <summary>
	/// Starts empty, so the first getBasePassPersistentInternalAbsolute sets it to the persistent
	/// path.
	/// </summary>
	private static string basePass = "";

	/// <summary>リストをもとにセーブファイルの新規作成を行う</summary>
	/// <param name="file">セーブファイルを示す列挙</param>
	/// <param name="list">セーブするデータの入ったリスト</param>
	/// <returns>結果(true:成功 false:失敗)</returns>
	public static bool writeFile(LocalSaveType file, List<string> list) {
		bool bResult = false;

		if (list == null) {
			return bResult;
		}

		// セーブ用のフォルダ作成
		if (getBasePassPersistentInternalAbsolute() == false) {
			return bResult;
		}
		string saveFolderName = getSaveFolderName(file);
		if (string.IsNullOrEmpty(saveFolderName)) {
			return bResult;
		}
		string saveFileName = getSaveFileName(file);
		if (string.IsNullOrEmpty(saveFileName)) {
			return bResult;
		}
		// Both names are non-empty here, giving e.g. <persistent path>/Preservation/User.save; the
		// folder is created first because opening a FileStream does not create missing
		// directories.
		string saveFilePass = basePass + "/" + saveFolderName;
		Directory.CreateDirectory(saveFilePass);
		saveFilePass = saveFilePass + "/" + saveFileName;

		// The text is made before the file is opened, so a list that gives none leaves the old
		// file whole.
		string str = "";
		if (convListToString(out str, list) == false) {
			return bResult;
		}
		// セーブファイル作成
		FileStream fs = null;
		// FileMode.Create empties an existing file when it opens; if opening fails, false is
		// returned and the old file is left as it was.
		try {
			// 新規作成
			fs = new System.IO.FileStream(saveFilePass, FileMode.Create, FileAccess.Write);
		} catch {
			return bResult;
		}
		// GetBytes on Encoding.Unicode gives UTF-16 little-endian bytes with no byte-order mark,
		// so readFile must decode with the same encoding.
		byte[] bData = System.Text.Encoding.Unicode.GetBytes(str);
		// 処理重い、時間かかる
		if (encryption(ref bData)) {
			fs.Write(bData, 0, bData.Length);
			bResult = true;
		}
		// 閉じて終わる
		fs.Close();
		fs.Dispose();
		return bResult;
	}

	/// <summary>セーブファイルを読み込みリストを作成する</summary>
	/// <param name="file">セーブファイルを示す列挙</param>
	/// <param name="list">セーブファイルの入ったリスト</param>
	/// <returns>結果(true:成功 false:失敗)</returns>
	public static bool readFile(LocalSaveType file, out List<string> list) {
		// 結果格納用リスト作成
		list = new List<string>();
		// list is set before any early return, so callers get an empty list rather than null when
		// reading fails.
		bool bResult = false;

		// セーブ用のフォルダ確認
		if (getBasePassPersistentInternalAbsolute() == false) {
			return bResult;
		}
		string saveFolderName = getSaveFolderName(file);
		if (string.IsNullOrEmpty(saveFolderName)) {
			return bResult;
		}
		string saveFileName = getSaveFileName(file);
		if (string.IsNullOrEmpty(saveFileName)) {
			return bResult;
		}
		string saveFilePass = basePass + "/" + saveFolderName;
		Directory.CreateDirectory(saveFilePass);
		saveFilePass = saveFilePass + "/" + saveFileName;

		// セーブファイルを開く
		FileStream fs = null;
		try {
			// ファイルが存在しない時エラー発生
			fs = new System.IO.FileStream(saveFilePass, FileMode.Open);
		} catch {
			return bResult;
		}
		// 読み込んだ内容を一時的に格納するバイト型の配列を作る
		fs.Seek(0, System.IO.SeekOrigin.Begin);
		// The whole file is read into one buffer, and its length is cast to int.
		byte[] bData = new byte[fs.Length];
		fs.Read(bData, 0, (int)fs.Length);
		bool bEncryptionResult = false;
		// 処理重い、時間かかる
		if (decryption(ref bData)) {
			// string型の変数 rdStrにデータ本体の部分を代入
			string rdStr = new string(System.Text.Encoding.Unicode.GetString(bData).ToCharArray());
			bEncryptionResult = convStringToList(out list, rdStr);
		}
		fs.Close();
		fs.Dispose();

		if (bEncryptionResult) {
			bResult = true;
		}
		return bResult;
	}

	/// <summary>セーブファイルを削除</summary>
	/// <param name="file">セーブファイルを示す列挙</param>
	public static void deleteFile(LocalSaveType file) {
		// Resolves the same path as writeFile and readFile; File.Delete does nothing when the file
		// is not there.
		if (getBasePassPersistentInternalAbsolute() == false) {
			return;
		}
		string saveFolderName = getSaveFolderName(file);
		if (string.IsNullOrEmpty(saveFolderName)) {
			return;
		}
		string saveFileName = getSaveFileName(file);
		if (string.IsNullOrEmpty(saveFileName)) {
			return;
		}
		string saveFilePass = basePass + "/" + saveFolderName;
		Directory.CreateDirectory(saveFilePass);
		File.Delete(saveFilePass + "/" + saveFileName);
	}

	/// <summary>暗号化</summary>
	/// <param name="bStr">暗号化するデータ、同時に出力用にも使用する</param>
	/// <returns>結果(true:成功 false:失敗)</returns>
	static bool encryption(ref byte[] bStr) {
		int len = bStr.Length;

		for (int i = 0; i < len; i++) {
			bStr[i] ^= SAVE_KEY;
			bStr[i] = (byte)(~bStr[i]);
		}
		return true;
	}

	/// <summary>復号化</summary>
	/// <param name="bStr">復号化するデータ、同時に出力用にも使用する</param>
	/// <returns>結果(true:成功 false:失敗)</returns>
	static bool decryption(ref byte[] bStr) {
		int len = bStr.Length;

		// The two steps run in reverse order from encryption, so decrypting an encrypted array
		// gives back the original bytes; a zero-length array is left as it is.
		for (int i = 0; i < len; i++) {
			bStr[i] = (byte)(~bStr[i]);
			bStr[i] ^= SAVE_KEY;
		}
		return true;
	}

	/// <summary>persistenceStorageFieldに保存するパスをグローバル変数へ格納する</summary>
	/// <returns>結果(true:成功 false:失敗)</returns>
	public static bool getBasePassPersistentInternalAbsolute() {
		bool bResult = true;

		// Once a non-empty path is cached, later calls return at once.
		if (string.IsNullOrEmpty(basePass) == false) {
			return bResult;
		}

		// 取得
		basePass = Application.persistentDataPath;

		// エラー処理
		if (string.IsNullOrEmpty(basePass)) {
			// An empty path counts as a failure and leaves basePass empty, so the next call asks
			// again.
			bResult = false;
			basePass = "";
		}
		return bResult;
	}

	/// <summary>セーブファイルの保存名を作成</summary>
	/// <param name="file">セーブファイルを示す列挙</param>
	/// <returns>セーブファイル名</returns>
	static string getSaveFileName(LocalSaveType file) {
		string saveFilePass = "";

		// Any value other than the two known types gives an empty name, which every caller treats
		// as a failure.
		switch (file) {
			case LocalSaveType.UserData:
			saveFilePass = "User.save";
			break;
			case LocalSaveType.Other:
			saveFilePass = "Other.save";
			break;
			default:
			saveFilePass = "";
			break;
		}
		return saveFilePass;
	}

	/// <summary>セーブファイルの保存フォルダ名を作成</summary>
	/// <param name="file">セーブファイルを示す列挙</param>
	/// <returns>セーブファイルの保存フォルダ名</returns>
	static string getSaveFolderName(LocalSaveType file) {
		string saveFilePass = "";

		switch (file) {
			case LocalSaveType.UserData:
			case LocalSaveType.Other:
			saveFilePass = "Preservation";
			break;
			default:
			saveFilePass = "";
			break;
		}
		return saveFilePass;
	}

	/// <summary>文字列からリストを作成する</summary>
	/// <param name="list">return 作成したリスト</param>
	/// <param name="str">変換もとの文字列</param>
	/// <returns>結果(true:成功 false:失敗)</returns>
	public static bool convStringToList(out List<string> list, string str) {
		bool bResult = false;
		list = new List<string>();

		if (string.IsNullOrEmpty(str)) {
			return bResult;
		}

		// Splitting on apostrophes restores the entries, e.g. "a'b" gives ["a", "b"] and "a''b"
		// gives ["a", "", "b"]; an entry saved with an apostrophe inside comes back as two
		// entries.
		string[] strX = str.Split('\'');
		if (strX == null) {
			return bResult;
		}

		for (int i = 0; i < strX.Length; i++) {
			list.Add(strX[i]);
		}
		if (list.Count > 0) {
			bResult = true;
		}
		return bResult;
	}

	/// <summary>リストから文字列を作成する</summary>
	/// <param name="str">return 作成した文字列</param>
	/// <param name="list">変換もとのリスト</param>
	/// <returns>結果(true:成功 false:失敗)</returns>
	public static bool convListToString(out string str, List<string> list) {
		str = "";
		bool bResult = false;

		if (list == null) {
			return bResult;
		}
		if (list.Count <= 0) {
			return bResult;
		}
		/// リスト数多い場合処理重い
		for (int i = 0; i < list.Count; i++) {
			str += list[i];
			if (i != (list.Count - 1)) {
				str += '\'';
			}
		}
		if (string.IsNullOrEmpty(str) == false) {
			bResult = true;
		}
		return bResult;
	}

	/// <summary>ローカル上に保存するファイルの名前</summary>
	public enum LocalSaveType {
		/// <summary>
		/// Each value picks its own file name, and both share the Preservation folder.
		/// </summary>
		UserData,
		Other
	}
}

using System.Collections.Generic;

namespace NCMB
{
	/**
		サーバーオブジェクト取得時の検索処理完了通知を受取るデリゲート
		@since 4.1
	*/
	public delegate void NCMBGetCallback<T>(T obj, NCMBException error);

	/**
		サーバーオブジェクト保存時の処理完了通知を受取るデリゲート
		@since 4.1
	*/
	public delegate void NCMBCallback(NCMBException error);

	/**
		サーバーの検索処理完了後に、容量の通知を受け取るディレゲート
		@since 4.1
	*/
	public delegate void NCMBCountCallback(int count, NCMBException error);

	/**
		サーバーの検索処理完了後に、検索結果の  List<T> オブジェクトを受け取るデリゲート。
		@since 4.1
	*/
	public delegate void NCMBQueryCallback<T>(List<T> objects, NCMBException error);

	/**
		サーバーファイルデータ取得時の処理完了通知を受取るデリゲート
		@since 4.5
	*/
	public delegate void NCMBGetFileCallback(byte[] data, NCMBException error);

	/**
		サーバースクリプト実行完了後に通知を受取るデリゲート
		@since 4.6
	*/
	public delegate void NCMBExecuteScriptCallback(byte[] data, NCMBException error);
}

using NCMB;

namespace NCMB.Internal {
	/**
		フィールド操作クラス。文字列・数値などの一般的な操作から<Br/>
		オブジェクト間の操作まで幅広く定義されている。
		Current Valueから渡された値を加工・操作する。
	*/
	interface INCMBFieldOperation {
		///サーバへ送信するオブジェクトにエンコードを行うメソッド
		object Encode ();
		///他のFieldの操作とマージを行うメソッド。<Br/>
		///破壊的メソッドであり、自分自身(このクラス)に他のclassを結合する。<Br/>
		///引数で自分自身(このclass)を返却可能
		INCMBFieldOperation MergeWithPrevious (INCMBFieldOperation previous);
		///操作処理を行い、値を返却するメソッド
		object Apply (object oldValue, NCMBObject obj, string key);
	}
}
